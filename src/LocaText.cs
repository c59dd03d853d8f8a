/*
 * On Awake, fills the sibling Text with the translated string for id and a font for fontType, then
 * disables itself because there is nothing more to do.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocaText : MonoBehaviour
{
    public string id;
    public FontType fontType;

    void Awake()
    {
        Text text = GetComponent<Text>();
        if (text == null)
        {
            Debug.LogError("LocaText: no text component found in " + gameObject.name);
            return;
        }

        // An empty id keeps the text set in the Inspector; FontType.undef likewise keeps the
        // Inspector font.
        if (!string.IsNullOrEmpty(id))
        {
            text.text = LocaManager.GetString(id);
        }

        if (fontType != FontType.undef)
        {
            text.font = FontManager.GetFont(fontType);
        }

        enabled = false;
    }
}
