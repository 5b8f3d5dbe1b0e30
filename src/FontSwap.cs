/*
 * Switches a TextMeshPro text between its own font and the Russian font asset, and remembers what
 * it replaced so the swap can be undone. Apply is the only entry point. On the Russian path it
 * records the current font and shared material in Saved under the component's instance ID, then
 * installs the Russian asset with a material from GetMaterial. On the other path it puts the
 * recorded pair back and drops the record.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Saturnalia.Russian
{
    // Swaps a TMP_Text between its original font asset and the Russian one.
    // The original font + material are stored per text component and restored when
    // the text is no longer Russian, so English text keeps its own outline/glow.
    //
    // On the Russian path a material is cloned from the Russian asset's material and
    // given the visual properties of the text's original material.
    internal static class FontSwap
    {
        private sealed class Original
        {
            public TMP_FontAsset Font;
            public Material Material;
        }

        /// <summary>
        /// Keyed by TMP_Text instance ID; an entry exists only while Apply has that text showing
        /// the Russian font.
        /// </summary>
        private static readonly Dictionary<int, Original> Saved = new Dictionary<int, Original>();
        private static readonly Dictionary<int, Material> Materials = new Dictionary<int, Material>();

        // Material properties copied from the source material so the Russian copy
        // looks like the original (face, outline, underlay).
        private static readonly string[] FloatProps =
        {
            "_FaceDilate", "_OutlineWidth", "_OutlineSoftness",
            "_UnderlayOffsetX", "_UnderlayOffsetY", "_UnderlayDilate", "_UnderlaySoftness",
        };
        private static readonly string[] ColorProps = { "_FaceColor", "_OutlineColor", "_UnderlayColor" };

        internal static void Apply(TMP_Text text, bool russian)
        {
            if (text == null) return;
            try
            {
                TMP_FontAsset russianAsset = Plugin.RussianFontAsset;
                if (russianAsset == null) return;
                int instanceId = text.GetInstanceID();

                if (russian)
                {
                    // Returning early when the Russian font is already set stops a second call
                    // from overwriting the saved original with the Russian asset itself.
                    if (text.font == russianAsset) return;
                    // The original material is captured before the font is assigned, because
                    // assigning a font may change the shared material.
                    Saved[instanceId] = new Original { Font = text.font, Material = text.fontSharedMaterial };
                    text.font = russianAsset;
                    text.fontSharedMaterial = GetMaterial(Saved[instanceId].Material, russianAsset);
                }
                else
                {
                    Original original;
                    // Both checks matter: nothing is restored for a text this class never swapped,
                    // or whose font other code has changed since the swap.
                    if (Saved.TryGetValue(instanceId, out original) && text.font == russianAsset)
                    {
                        text.font = original.Font;
                        if (original.Material != null) text.fontSharedMaterial = original.Material;
                        Saved.Remove(instanceId);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, so a text may stay in whatever state it had reached.
                Plugin.Log.LogWarning("[FontSwap] failed: " + ex.Message);
            }
        }

        // Russian material: the Russian asset's own material, with the source
        // material's visual properties and shader keywords copied over.
        // Cached per source-material instance so each text shares one material.
        private static Material GetMaterial(Material source, TMP_FontAsset font)
        {
            // No source material — use the Russian asset's material as is.
            if (source == null) return font.material;

            int key = source.GetInstanceID();
            Material cached;
            // Unity reports a destroyed material as null, so a destroyed cached material is
            // rebuilt rather than returned.
            if (Materials.TryGetValue(key, out cached) && cached != null) return cached;

            Material m = new Material(font.material);
            foreach (string p in FloatProps)
                if (source.HasProperty(p) && m.HasProperty(p)) m.SetFloat(p, source.GetFloat(p));
            foreach (string p in ColorProps)
                if (source.HasProperty(p) && m.HasProperty(p)) m.SetColor(p, source.GetColor(p));
            // Keywords are only enabled, never disabled, so any keyword already on in the Russian
            // asset's material stays on.
            foreach (string kw in source.shaderKeywords) m.EnableKeyword(kw);

            Materials[key] = m;
            return m;
        }
    }
}
