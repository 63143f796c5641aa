// Stand-ins for the scene's other object types: the model and empty-object wrappers that the scene names by type,
// a text object and a sound object. The text is kept as a string and a colour; the sound has no audio device and
// only keeps whether it plays and how often it was started.
using System;
using System.Collections;
using UnityEngine;

namespace Varwin.Types.VarwinModel_cc40f198fdd24b7c94cac1455df48feb
{
    public class VarwinModelWrapper : Wrapper
    {
        public VarwinModelWrapper(GameObject gameObject) : base(gameObject)
        {
        }
    }
}

namespace Varwin.Types.VEmptyObject_c4fb24282d184af6b794d36116457969
{
    public class VEmptyObjectWrapper : Wrapper
    {
        public VEmptyObjectWrapper(GameObject gameObject) : base(gameObject)
        {
        }
    }
}

namespace Varwin.Types
{
    public class TextWrapper : Wrapper
    {
        public TextWrapper(GameObject gameObject) : base(gameObject)
        {
        }

        public string Text { get; private set; } = "";
        public Color Color { get; private set; } = new Color(1, 1, 1, 1);

        public object BlocklyText { set => Text = Convert.ToString(value); }
        public Color TextColorSetter { set => Color = value; }

        // Shows the text for the given time, then clears it unless another text was shown meanwhile.
        public IEnumerator ShowTextForTimeWrapper(string text, float seconds)
        {
            Text = text;
            yield return new WaitForSecondsRealtime(seconds);
            if (Text == text)
                Text = "";
        }
    }

    public class SoundWrapper : Wrapper
    {
        public SoundWrapper(GameObject gameObject) : base(gameObject)
        {
        }

        public bool IsPlaying { get; private set; }
        public int Plays { get; private set; }

        public void Play()
        {
            IsPlaying = true;
            Plays++;
        }

        public void Stop() => IsPlaying = false;
    }
}
