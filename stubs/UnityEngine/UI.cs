// Stand-in for the Unity engine's UI (not Unity): the graphics the game's menus set, and buttons
// whose onClick runs what the scene wired to it.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // Sets color.a at once. Unity's CrossFadeAlpha instead tweens the canvas renderer's
            // alpha over the duration and leaves color unchanged.
            color.a = alpha;
            Host.Log($"fade {gameObject.name} to alpha {alpha:0.0} in {duration:0.0#} s");
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Button : Behaviour
    {
        public SpriteState spriteState;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<UnityAction> calls = new List<UnityAction>();

            public void AddListener(UnityAction call) => calls.Add(call);

            public void Invoke()
            {
                foreach (UnityAction call in calls) call();
            }
        }
    }
}
