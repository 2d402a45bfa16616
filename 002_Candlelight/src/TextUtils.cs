/*
 * A HyperText whose Text setter stores the text, destroys all child objects and swaps bracketed
 * value tokens for quad tags. TextTag pairs a tag with a sprite.
 */
using UnityEngine;

[System.Serializable]
public class TextTag
{
    public string tag;
    public Sprite sprite;
}

public class TextUtils : Candlelight.UI.HyperText
{
    private static TextUtils instance;

    public string Text
    {
        get
        {
            return this.text;
        }

        set
        {
            this.text = value;
            Apply();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        TextUtils.instance = this;
    }

    private void Apply()
    {
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }

        foreach (var item in AggregatsData.instance.GetAllDatas())
        {
            // For each AggregatsData entry, the value in all lower or all upper case inside
            // brackets becomes a quad tag with the entry's key as class. E.g. value "Fire" matches
            // "[fire]" and "[FIRE]" but not "[Fire]".
            this.text = text.Replace("[" + item.Value.ToString().ToLower() + "]", "<quad class=\"" + item.Key + "\">");
            this.text = text.Replace("[" + item.Value.ToString().ToUpper() + "]", "<quad class=\"" + item.Key + "\">");
        }

    }
}
