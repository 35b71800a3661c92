/*
 * Cycles a SpriteRenderer through a list of sprites. LoadImage replaces the list from a queue and
 * shows the first sprite. Update then moves one sprite on every interval seconds and wraps around.
 * SetVisible only tints the renderer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shows a marker's item icons in turn.
/// </summary>
public class IconRefresh : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public List<Sprite> sprites = new List<Sprite>();
    public float interval = 1;
    public int index;
    float timer;

    public void LoadImage(Queue<Sprite> queue)
    {
        sprites = queue.ToList();
        index = 0;
        timer = 0;
        spriteRenderer.sprite = sprites.FirstOrDefault();
    }

    public void SetVisible(Color color)
    {
        spriteRenderer.color = color;
    }

    void Update()
    {
        if (sprites.Count < 2)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= interval)
        {
            timer = 0;
            // With three sprites, index 2 wraps to (2 + 1) % 3 = 0.
            index = (index + 1) % sprites.Count;
            spriteRenderer.sprite = sprites[index];
        }
    }
}
