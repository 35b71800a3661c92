/*
 * Shows a confirm/cancel popup built from a loaded prefab, fading it in and out and tracking it in
 * PopTipsManager's popup list while it is open. newInstance builds and configures the popup, and
 * Start plays the open sound and fades it in. OpenClose keeps the list membership, the fade and
 * the callbacks in step, and a closed popup destroys itself once its fade ends. LateUpdate lets
 * only the topmost listed popup react to keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DoubleTipsController : MonoBehaviour
{
	public static DoubleTipsController newInstance(string text, string confirmText = null, string cancelText = null)
	{
		// Instantiates the prefab found through JResource and takes its controller component.
		DoubleTipsController component = UnityEngine.Object.Instantiate<GameObject>(JEngine.Core.JResource.LoadRes<GameObject>("DoubleTips.prefab", JEngine.Core.JResource.MatchMode.AutoMatch)).GetComponent<DoubleTipsController>();
		component.SetText(CommonTools.SetTranslation(text));
		// A sorting order of 10000 draws this canvas above canvases with lower orders.
		component.SetSort(10000);
		if (confirmText != null)
		{
			component.SetComfirmText(confirmText);
		}
		if (cancelText != null)
		{
			component.SetCancelText(cancelText);
		}
		return component;
	}

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
		AudioManager.Instance.audioSource.PlayOneShot(this.audioOn);
		// Alpha starts at 0 so the fade in Start rises from fully transparent.
		this.canvasGroup.alpha = 0f;
		this.OpenClose(true, false);
	}

	public bool GetIsOpen()
	{
		return this.isOpen;
	}

	public void PlayAudioOnce(AudioClip audioClip)
	{
		AudioManager.Instance.PlayAudioOnce(audioClip);
	}

	public void SetSort(int a)
	{
		this.canvas.sortingOrder = a;
	}

	/// <summary>
	/// Runs when the 0.2 second fade ends, and only a closing fade (b false) destroys the object.
	/// </summary>
	public void Complete(bool b)
	{
		if (!b)
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}

	public void OpenClose(bool b, bool cb = false)
	{
		this.isOpen = b;
		if (b)
		{
			PopTipsManager.Instance.PopupList.Add(base.gameObject);
		}
		else
		{
			PopTipsManager.Instance.PopupList.Remove(base.gameObject);
			PopTipsManager.Instance.Cancle();
		}
		DOTween.To(() => this.canvasGroup.alpha, delegate(float x)
		{
			this.canvasGroup.alpha = x;
		}, b ? 1f : 0f, 0.2f).onComplete = delegate()
		{
			this.Complete(b);
		};
		// Close(true) with a callback set runs only callback and returns; any other close runs
		// CancelCallback if one is set.
		if (cb && !b && this.callback != null)
		{
			this.callback();
			return;
		}
		if (!b && this.CancelCallback != null)
		{
			this.CancelCallback();
		}
	}

	public void Close(bool callback = false)
	{
		this.OpenClose(false, callback);
	}

	public void SetText(string str)
	{
		this.text.text = str;
	}

	public void SetTitleText(string str)
	{
		this.textTitle.ReSetText(str);
	}

	public void SetComfirmText(string str)
	{
		this.textComfirm.ReSetText(str);
	}

	public void SetCancelText(string str)
	{
		this.textCancel.ReSetText(str);
	}

	private void LateUpdate()
	{
		// Acts only when Esc is allowed and this popup is the last entry in the list.
		if (!PopTipsManager.Instance.canEsc || PopTipsManager.Instance.PopupList.Count == 0 || PopTipsManager.Instance.PopupList.LastIndexOf(base.gameObject) != PopTipsManager.Instance.PopupList.Count - 1)
		{
			return;
		}
		try
		{
			// Camera input stays blocked while the popup is open; any exception, such as a missing
			// camera, is ignored.
			if (Camera.main.GetComponent<cameraController>().canDo == this.isOpen)
			{
				Camera.main.GetComponent<cameraController>().SetCanDo(!this.isOpen);
			}
		}
		catch
		{
		}
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Escape))
		{
			// Keys close with cb false, so they run CancelCallback and never callback.
			this.OpenClose(false, false);
			AudioManager.Instance.audioSource.PlayOneShot(this.audioOff);
		}
	}

	public Canvas canvas;

	public CanvasGroup canvasGroup;

	public CanvasScaler canvasScaler;

	public Text text;

	public TranslationText textTitle;

	public TranslationText textComfirm;

	public TranslationText textCancel;

	public Action callback;

	public Action CancelCallback;

	public bool isOpen;

	public AudioClip audioOn;

	public AudioClip audioOff;
}
