/*
 * Stand-in for TextMeshPro (TMPro): a text that holds its string, font asset, material and size,
 * and a font asset whose material carries the distance-field shader's face, outline and underlay
 * properties. The members that the plug-in patches are not inlined, so a patch is always seen.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
        public Material material;

        public static TMP_FontAsset CreateFontAsset(Font font)
        {
            Material m = new Material { name = font.name + " Material" };
            foreach (string p in new[] { "_FaceDilate", "_OutlineWidth", "_OutlineSoftness", "_UnderlayOffsetX", "_UnderlayOffsetY", "_UnderlayDilate", "_UnderlaySoftness" })
                m.SetFloat(p, 0f);
            m.SetColor("_FaceColor", new Color(1f, 1f, 1f, 1f));
            m.SetColor("_OutlineColor", new Color(0f, 0f, 0f, 1f));
            m.SetColor("_UnderlayColor", new Color(0f, 0f, 0f, 0.5f));
            return new TMP_FontAsset { name = font.name + " SDF", material = m };
        }
    }

    public class TMP_Text : MonoBehaviour
    {
        private string m_text;
        private TMP_FontAsset m_fontAsset;

        public string text
        {
            get { return m_text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_text = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetText(string sourceText) { m_text = sourceText; }

        // As in the engine, assigning a font asset assigns its material too.
        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; fontSharedMaterial = value == null ? null : value.material; }
        }

        public Material fontSharedMaterial { get; set; }

        public float fontSize { get; set; }
    }
}
