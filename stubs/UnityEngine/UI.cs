// Stand-in for Unity's UI package (not rebuilt here): the widgets keep their state, and the screen is
// standard output: a Text whose value changes prints "[text] <object name>: <value>".
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                if (value != _text)
                {
                    _text = value;
                    Console.WriteLine("[text] " + name + ": " + value);
                }
            }
        }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class CanvasScaler : Behaviour
    {
    }

    public class Dropdown : Behaviour, IPointerClickHandler
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public bool interactable = true;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int _value;

        public int value
        {
            get { return _value; }
            set
            {
                // An index outside the options is ignored here, while Unity clamps it into range.
                if (value != _value && value >= 0 && value < options.Count)
                {
                    SetValueWithoutNotify(value);
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void SetValueWithoutNotify(int input)
        {
            _value = input;
            if (captionText != null && input < options.Count)
            {
                captionText.text = options[input].text;
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
        }

        /// <summary>A click opens the option list.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                Console.WriteLine("[dropdown] " + name + ": opened");
            }
        }

        public void OnCancel(BaseEventData eventData)
        {
            Console.WriteLine("[dropdown] " + name + ": closed");
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }
}
