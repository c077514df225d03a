/*
 * Sets up the Slippy card's talking portrait from an asset bundle, its voice sound and its eight
 * dialogue events, and links the card's talking hooks to those events. Init loads the prefab,
 * attaches the face, eye and mouth components, supplies a Neutral sprite set with both emission
 * sprites, registers the custom voice file, moves the portrait to the offscreen layers and
 * registers the events. It must run after Plugin.FiendBundle is loaded and before a Slippy card
 * talks. The voice id and every dialogue id are plain strings that must match across Init and
 * SlippyTalking.
 */
using DiskCardGame;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TalkingCardUtility;
using InscryptionAPI.Dialogue;
using Object = UnityEngine.Object;

namespace FiendscryptionReheated
{
    /// <summary>
    /// Builds the animated face for the Slippy card once and registers its dialogue; SlippyTalking
    /// below speaks it.
    /// </summary>
    static class TalkingSlippy
    {
        /// <summary>
        /// Stays null until Init assigns the loaded, configured prefab.
        /// </summary>
        public static GameObject Face;

        public static void Init()
        {
            // The bundle must contain this asset, or LoadAsset returns null and the AddComponent
            // call after it throws.
            Face = Plugin.FiendBundle.LoadAsset<GameObject>("SlippyAnimatedPortrait");

            var faceComponents = Face.AddComponent<CharacterFace>();
            // Every Find path must resolve, since a missing child returns null and the chained
            // call throws.
            faceComponents.anim = Face.transform.Find("Anim").GetComponent<Animator>();
            faceComponents.eyes = Face.transform.Find("Anim/Body/Eyes").gameObject.AddComponent<CharacterEyes>();
            faceComponents.mouth = Face.transform.Find("Anim/Body/Mouth").gameObject.AddComponent<CharacterMouth>();
            faceComponents.face = Face.transform.Find("Anim/Body").GetComponent<SpriteRenderer>();
            faceComponents.emotionSprites = new List<CharacterFace.EmotionSprites>()
            {
                new CharacterFace.EmotionSprites
                {
                    // This single Neutral entry is the only sprite set the face receives. Unlike
                    // the Fiend and Golem setups, it also sets eyesClosedEmission, and it loads
                    // the same texture for both emission sprites, so the emission looks the same
                    // whether the eyes are open or closed. The loaded sprites use a pivot of (0.5,
                    // 0): centred horizontally, on the bottom edge.
                    emotion = Emotion.Neutral,
                    face = faceComponents.face.sprite,
                    eyesOpen = faceComponents.eyes.GetComponent<SpriteRenderer>().sprite,
                    mouthClosed = faceComponents.mouth.GetComponent<SpriteRenderer>().sprite,

                    eyesClosed = TextureLoadUtility.ConvertTexToSprite(Tools.LoadTexture("emptyEyes"), new Vector2(0.5f, 0.0f)), // Added manually for TalkingCard
                    eyesOpenEmission = TextureLoadUtility.ConvertTexToSprite(Tools.LoadTexture("slippinforggy_e"), new Vector2(0.5f, 0.0f)),
                    eyesClosedEmission = TextureLoadUtility.ConvertTexToSprite(Tools.LoadTexture("slippinforggy_e"), new Vector2(0.5f, 0.0f)),
                    mouthOpen = TextureLoadUtility.ConvertTexToSprite(Tools.LoadTexture("slippinforggy_mouth"), new Vector2(0.5f, 0.0f)), // Added manually for TalkingCard
                }
            };
            // Here the voice id is a file name rather than a built-in sound id. It must match the
            // string passed to RegisterVoice below character for character.
            faceComponents.voiceSoundId = "slippy_talk.wav";
            faceComponents.voiceSoundPitch = 0.9f;
            // Slippy's blink rate is higher than the Fiend's (3) and the Golem's (4).
            faceComponents.eyes.blinkRate = 10f;

            // Registers the custom sound under the name that voiceSoundId uses, which makes that
            // id available to the face.
            TalkingCardVoice.RegisterVoice("slippy_talk.wav");

            // Set all face layers to offscreen
            int cardOffscreenLayer = LayerMask.NameToLayer("CardOffscreen");
            // The root Transform is part of this result too. NameToLayer gives -1 for an unknown
            // layer name, which is not a usable layer, so CardOffscreen and CardOffscreenEmission
            // must be defined.
            foreach (var child in Face.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = cardOffscreenLayer;
            }
            Face.layer = cardOffscreenLayer;
            // Because this runs after the loop, the Emission object ends on CardOffscreenEmission
            // instead of CardOffscreen. If there is no Emission child, ?. leaves the renderer null
            // and the if skips the layer change.
            faceComponents.eyes.emissionRenderer = faceComponents.eyes.transform.Find("Emission")?.GetComponent<SpriteRenderer>();
            if (faceComponents.eyes.emissionRenderer != null)
            {
                faceComponents.eyes.emissionRenderer.gameObject.layer = LayerMask.NameToLayer("CardOffscreenEmission");
            }

            // Dialogue

            DialogueEventGenerator.GenerateEvent(
                    "SlippyDrawn",
                    new List<CustomLine> { "Mmm...?" },
                    new List<List<CustomLine>> { new List<CustomLine> { "...Hmph" }, new List<CustomLine> { "Oh! Hai!" }, new List<CustomLine> { "Kero Kero..." } }
                    );

            // The first list holds the main lines and the second holds groups of lines as nested
            // lists. Strings convert implicitly to CustomLine, and the two strings in the first
            // group form one two-line group.
            DialogueEventGenerator.GenerateEvent(
                    "SlippyPlayed",
                    new List<CustomLine> { "I'll do my besht!" },
                    new List<List<CustomLine>> { new List<CustomLine> { "WHAT FLAVOR", "IS YOUR BLOOD!?" }, new List<CustomLine> { "Huff...huff..." } }
                    );

            //This is when Slippy is sacrificed, either by player or opponent
            DialogueEventGenerator.GenerateEvent(
                    "SlippySacrificed",
                    new List<CustomLine> { "Wait, no--!" },
                    new List<List<CustomLine> > { new List<CustomLine> { "Why are you shtaring", "at me like th--!" }, new List<CustomLine> { "I'm shorry!" } }

                    );
            //This is when the player hovers over a card that Slippy deems good
            DialogueEventGenerator.GenerateEvent(
                    "SlippySelectableGood",
                    new List<CustomLine> { "Ish for me...?" },
                    new List<List<CustomLine> > { new List<CustomLine> { "Uuu...?" }, new List<CustomLine> { "Kero?" } }

                    );
            //This is when the player hovers over a card that Slippy deems bad to PayaCost or remove from deck
            DialogueEventGenerator.GenerateEvent(
                    "SlippySelectableBad",
                    new List<CustomLine> { "Uuu...", "I don't likey...." },
                    new List<List<CustomLine> > { new List<CustomLine> { "Shushpish--shush--...", "...weirdy." }, new List<CustomLine> { "This plashe givesh", "me the creepsh..."} }

                    );
            //This is when Slippy is attacked
            DialogueEventGenerator.GenerateEvent(
                    "SlippyHurt",
                    new List<CustomLine> { "Uff." },
                    new List<List<CustomLine> > { new List<CustomLine> { "Kero!?." }, new List<CustomLine> { "My shtomach..." } }

                    );
            //This is when the player gives a card to Slippy
            DialogueEventGenerator.GenerateEvent(
                    "SlippyGivenSigil",
                    new List<CustomLine> { "Uuuu!!" },
                    new List<List<CustomLine> > { new List<CustomLine> { "Ku ku ku kuuu..." }, new List<CustomLine> { "I'll", "be", "UNSTOPPABLE!!" } }
                    );
            //This is when Slippy is the card being selected during the trial
            DialogueEventGenerator.GenerateEvent(
                    "SlippyTrial",
                    new List<CustomLine> { "Here goesh nothing...!" },
                    new List<List<CustomLine> > { new List<CustomLine> { "Besht of luck!" } }
                    );
        }
    }

    /// <summary>
    /// Ids here must match names registered in TalkingSlippy.Init.
    /// </summary>
    public class SlippyTalking : PaperTalkingCard
    {
        public override string OnDrawnDialogueId => "SlippyDrawn";

        public override string OnAttackedDialogueId => "SlippyHurt";

        public override string OnSacrificedDialogueId => "SlippySacrificed";

        public override string OnBecomeSelectableNegativeDialogueId => "SlippySelectableBad";

        public override string OnBecomeSelectablePositiveDialogueId => "SlippySelectableGood";

        public override string OnPlayFromHandDialogueId => "SlippyPlayed";

        /// <summary>
        /// The fallback for drawing plays the same event as playing the card from the hand.
        /// </summary>
        public override string OnDrawnFallbackDialogueId => "SlippyPlayed";

        /// <summary>
        /// Removal from the deck plays the same event as a bad hover.
        /// </summary>
        public override string OnSelectedForCardRemoveDialogueId => "SlippySelectableBad";

        /// <summary>
        /// Returns a new dictionary on each access. Against LeshyBoss, drawing resolves to
        /// SlippyPlayed by way of OnPlayFromHandDialogueId.
        /// </summary>
        public override Dictionary<Opponent.Type, string> OnDrawnSpecialOpponentDialogueIds => new Dictionary<Opponent.Type, string>
        {
            { Opponent.Type.LeshyBoss, OnPlayFromHandDialogueId }
        };

        /// <summary>
        /// All three cards use the Stoat speaker type.
        /// </summary>
        public override DialogueEvent.Speaker SpeakerType => DialogueEvent.Speaker.Stoat;

        public override string OnSelectedForCardMergeDialogueId => "SlippyGivenSigil";

        public override string OnSelectedForDeckTrialDialogueId => "SlippyTrial";

        /// <summary>
        /// Waits for the end of the frame first, then yields the base routine, which Unity runs as
        /// a nested coroutine until it ends.
        /// </summary>
        public override IEnumerator OnShownForCardSelect(bool forPositiveEffect)
        {
            yield return new WaitForEndOfFrame();
            yield return base.OnShownForCardSelect(forPositiveEffect);
            yield break;
        }
    }
}
