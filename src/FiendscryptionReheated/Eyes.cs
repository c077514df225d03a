/*
 * Loads three animated portrait prefabs from the plugin's asset bundle and turns each into a
 * talking character face. For each one, Init attaches CharacterFace, CharacterEyes and
 * CharacterMouth components to fixed child paths under "Anim/Body". It then registers a single
 * neutral emotion built from the sprites already on those children, and moves the hierarchy onto
 * the offscreen card layers. Plugin.FiendBundle must already be loaded before Init runs, and the
 * three results are kept in static fields for other code to read.
 */
using DiskCardGame;
using System.Collections.Generic;
using UnityEngine;

namespace FiendscryptionReheated
{
    /// <summary>
    /// Holds no per-instance state; Face, Face2 and Face3 stay null until Init has run.
    /// </summary>
    internal static class Eyes
    {
        /// <summary>
        /// Set by Init from the bundle asset "EyeAnimatedPortrait"; Face2 and Face3 get the same
        /// setup from their own assets.
        /// </summary>
        public static GameObject Face;
        public static GameObject Face2;
        public static GameObject Face3;

        public static void Init()
        {
            Face = Plugin.FiendBundle.LoadAsset<GameObject>("EyeAnimatedPortrait");
            // The components are added to the loaded asset object itself. Each Find below returns
            // null if the expected child is missing, and the chained call then throws.
            var AnimatedBody = Face.AddComponent<CharacterFace>();
            AnimatedBody.anim = Face.transform.Find("Anim").GetComponent<Animator>();
            AnimatedBody.eyes = Face.transform.Find("Anim").Find("Body").Find("Eyes").gameObject.AddComponent<CharacterEyes>();
            AnimatedBody.mouth = Face.transform.Find("Anim").Find("Body").Find("Mouth").gameObject.AddComponent<CharacterMouth>();
            AnimatedBody.face = Face.transform.Find("Anim").Find("Body").GetComponent<SpriteRenderer>();
            // Only one entry exists, so sprites are defined for the Neutral emotion alone.
            AnimatedBody.emotionSprites = new List<CharacterFace.EmotionSprites>
            {
                new CharacterFace.EmotionSprites
                {
                    // Open and closed eyes use the same sprite, as do open and closed mouth, so
                    // switching between those states shows no change in these sprites.
                    emotion = Emotion.Neutral,
                    face = AnimatedBody.face.sprite,
                    eyesOpen = AnimatedBody.eyes.GetComponent<SpriteRenderer>().sprite,
                    mouthClosed = AnimatedBody.mouth.GetComponent<SpriteRenderer>().sprite,
                    eyesClosed = AnimatedBody.eyes.GetComponent<SpriteRenderer>().sprite,
                    mouthOpen = AnimatedBody.mouth.GetComponent<SpriteRenderer>().sprite
                }
            };
            // Every face speaks with the same voice sound, with a pitch value of 1.4.
            AnimatedBody.voiceSoundId = "female1_voice";
            AnimatedBody.voiceSoundPitch = 1.4f;
            AnimatedBody.eyes.blinkRate = 0;
            // Looked up once and reused for all three faces.
            int offscreenLayer = LayerMask.NameToLayer("CardOffscreen");
            // With no argument, GetComponentsInChildren skips inactive children, so any child
            // disabled in the asset keeps its original layer.
            foreach (Transform trans in Face.GetComponentsInChildren<Transform>())
            {
                trans.gameObject.layer = offscreenLayer;
            }
            Face.layer = offscreenLayer;

            // setup emission
            AnimatedBody.eyes.emissionRenderer =
                AnimatedBody.eyes.transform.Find("Emission")?.GetComponent<SpriteRenderer>();
            // The Emission child is optional: when it is absent, emissionRenderer stays null and
            // no emission layer is set.
            if (AnimatedBody.eyes.emissionRenderer != null)
            {
                // Runs after the layer loop, so the emission child ends up on
                // CardOffscreenEmission instead of the CardOffscreen layer the loop gave it.
                AnimatedBody.eyes.emissionRenderer.gameObject.layer =
                    LayerMask.NameToLayer("CardOffscreenEmission");
            }

            // Same steps as above for the second asset, reusing offscreenLayer from the first
            // face.
            Face2 = Plugin.FiendBundle.LoadAsset<GameObject>("EyeBloodAnimatedPortrait");
            var AnimatedBody2 = Face2.AddComponent<CharacterFace>();
            AnimatedBody2.anim = Face2.transform.Find("Anim").GetComponent<Animator>();
            AnimatedBody2.eyes = Face2.transform.Find("Anim").Find("Body").Find("Eyes").gameObject.AddComponent<CharacterEyes>();
            AnimatedBody2.mouth = Face2.transform.Find("Anim").Find("Body").Find("Mouth").gameObject.AddComponent<CharacterMouth>();
            AnimatedBody2.face = Face2.transform.Find("Anim").Find("Body").GetComponent<SpriteRenderer>();
            AnimatedBody2.emotionSprites = new List<CharacterFace.EmotionSprites>
            {
                new CharacterFace.EmotionSprites
                {
                    emotion = Emotion.Neutral,
                    face = AnimatedBody2.face.sprite,
                    eyesOpen = AnimatedBody2.eyes.GetComponent<SpriteRenderer>().sprite,
                    mouthClosed = AnimatedBody2.mouth.GetComponent<SpriteRenderer>().sprite,
                    eyesClosed = AnimatedBody2.eyes.GetComponent<SpriteRenderer>().sprite,
                    mouthOpen = AnimatedBody2.mouth.GetComponent<SpriteRenderer>().sprite
                }
            };
            AnimatedBody2.voiceSoundId = "female1_voice";
            AnimatedBody2.voiceSoundPitch = 1.4f;
            AnimatedBody2.eyes.blinkRate = 0;
            foreach (Transform trans in Face2.GetComponentsInChildren<Transform>())
            {
                trans.gameObject.layer = offscreenLayer;
            }
            Face2.layer = offscreenLayer;

            // setup emission
            AnimatedBody2.eyes.emissionRenderer =
                AnimatedBody2.eyes.transform.Find("Emission")?.GetComponent<SpriteRenderer>();
            if (AnimatedBody2.eyes.emissionRenderer != null)
            {
                AnimatedBody2.eyes.emissionRenderer.gameObject.layer =
                    LayerMask.NameToLayer("CardOffscreenEmission");
            }


            // Third asset, again with identical voice, blink and layer settings.
            Face3 = Plugin.FiendBundle.LoadAsset<GameObject>("EyeDiAnimatedPortrait");
            var AnimatedBody3 = Face3.AddComponent<CharacterFace>();
            AnimatedBody3.anim = Face3.transform.Find("Anim").GetComponent<Animator>();
            AnimatedBody3.eyes = Face3.transform.Find("Anim").Find("Body").Find("Eyes").gameObject.AddComponent<CharacterEyes>();
            AnimatedBody3.mouth = Face3.transform.Find("Anim").Find("Body").Find("Mouth").gameObject.AddComponent<CharacterMouth>();
            AnimatedBody3.face = Face3.transform.Find("Anim").Find("Body").GetComponent<SpriteRenderer>();
            AnimatedBody3.emotionSprites = new List<CharacterFace.EmotionSprites>
            {
                new CharacterFace.EmotionSprites
                {
                    emotion = Emotion.Neutral,
                    face = AnimatedBody3.face.sprite,
                    eyesOpen = AnimatedBody3.eyes.GetComponent<SpriteRenderer>().sprite,
                    mouthClosed = AnimatedBody3.mouth.GetComponent<SpriteRenderer>().sprite,
                    eyesClosed = AnimatedBody3.eyes.GetComponent<SpriteRenderer>().sprite,
                    mouthOpen = AnimatedBody3.mouth.GetComponent<SpriteRenderer>().sprite
                }
            };
            AnimatedBody3.voiceSoundId = "female1_voice";
            AnimatedBody3.voiceSoundPitch = 1.4f;
            AnimatedBody3.eyes.blinkRate = 0;
            foreach (Transform trans in Face3.GetComponentsInChildren<Transform>())
            {
                trans.gameObject.layer = offscreenLayer;
            }
            Face3.layer = offscreenLayer;

            // setup emission
            AnimatedBody3.eyes.emissionRenderer =
                AnimatedBody3.eyes.transform.Find("Emission")?.GetComponent<SpriteRenderer>();
            if (AnimatedBody3.eyes.emissionRenderer != null)
            {
                AnimatedBody3.eyes.emissionRenderer.gameObject.layer =
                    LayerMask.NameToLayer("CardOffscreenEmission");
            }
        }

    }
}
