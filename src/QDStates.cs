/*
 * A serializable struct that ties a state id and name to a Sprite, so Unity can store it.
 */
using UnityEngine;

[System.Serializable]
public struct QDStates {
    public string stateId;
    public string stateName;
    public Sprite stateSprite;
}
