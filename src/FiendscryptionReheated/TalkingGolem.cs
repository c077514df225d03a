/*
 * Builds the Golem card's talking portrait and registers its eight dialogue events, then connects
 * the card's talking hooks to them. TalkingGolem.Init follows the same order as the other portrait
 * setups: it loads the prefab from Plugin.FiendBundle, wires a CharacterFace, assigns one Neutral
 * sprite set, moves objects to the offscreen layers and registers the events. It must run after
 * the bundle loads. GolemTalking refers to those events only by name strings, so each id must
 * equal a name given to GenerateEvent.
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
using BepInEx;

namespace FiendscryptionReheated
{
    static class TalkingGolem
    {
        /// <summary>
        /// Holds the configured portrait after Init; it is null before Init runs.
        /// </summary>
        public static GameObject Face;

        public static void Init()
        {
            // A missing asset makes LoadAsset return null, and the AddComponent call that follows
            // then throws.
            Face = Plugin.FiendBundle.LoadAsset<GameObject>("GolemAnimatedPortrait");

            var faceComponents = Face.AddComponent<CharacterFace>();
            // Each Find path must exist in the prefab, because a null Transform makes the chained
            // call throw a NullReferenceException.
            faceComponents.anim = Face.transform.Find("Anim").GetComponent<Animator>();
            faceComponents.eyes = Face.transform.Find("Anim/Body/Eyes").gameObject.AddComponent<CharacterEyes>();
            faceComponents.mouth = Face.transform.Find("Anim/Body/Mouth").gameObject.AddComponent<CharacterMouth>();
            faceComponents.face = Face.transform.Find("Anim/Body").GetComponent<SpriteRenderer>();
            faceComponents.emotionSprites = new List<CharacterFace.EmotionSprites>()
            {
                new CharacterFace.EmotionSprites
                {
                    // This is the only emotion entry. Closed eyes, the eye emission and the open
                    // mouth come from separate textures with a bottom-centre pivot of (0.5, 0),
                    // while the other sprites are taken from the prefab's renderers.
                    emotion = Emotion.Neutral,
                    face = faceComponents.face.sprite,
                    eyesOpen = faceComponents.eyes.GetComponent<SpriteRenderer>().sprite,
                    mouthClosed = faceComponents.mouth.GetComponent<SpriteRenderer>().sprite,

                    eyesClosed = TextureLoadUtility.ConvertTexToSprite(Tools.LoadTexture("Golem_Eyes_closed"), new Vector2(0.5f, 0.0f)), // Added manually for TalkingCard
                    eyesOpenEmission = TextureLoadUtility.ConvertTexToSprite(Tools.LoadTexture("Golem_Eyes_Emission"), new Vector2(0.5f, 0.0f)),
                    mouthOpen = TextureLoadUtility.ConvertTexToSprite(Tools.LoadTexture("Golem_Mouth_open"), new Vector2(0.5f, 0.0f)), // Added manually for TalkingCard
                }
            };
            // These are stored on the face and eyes for the portrait components to use while
            // speaking and blinking.
            faceComponents.voiceSoundId = "female1_voice";
            faceComponents.voiceSoundPitch = 0.5f;
            faceComponents.eyes.blinkRate = 4f;

            // Set all face layers to offscreen
            int cardOffscreenLayer = LayerMask.NameToLayer("CardOffscreen");
            // The loop also covers Face's own Transform, because GetComponentsInChildren includes
            // the root. Both layer names must exist, since NameToLayer returns -1 otherwise.
            foreach (var child in Face.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = cardOffscreenLayer;
            }
            Face.layer = cardOffscreenLayer;
            // The Emission child is optional here. When it is present, this step, which runs after
            // the loop, overrides the CardOffscreen layer the loop gave it. The eyesOpenEmission
            // sprite above is set either way.
            faceComponents.eyes.emissionRenderer = faceComponents.eyes.transform.Find("Emission")?.GetComponent<SpriteRenderer>();
            if (faceComponents.eyes.emissionRenderer != null)
            {
                faceComponents.eyes.emissionRenderer.gameObject.layer = LayerMask.NameToLayer("CardOffscreenEmission");
            }

            // Dialogue

            DialogueEventGenerator.GenerateEvent(
                    "GolemDrawn",
                    new List<CustomLine> { "Greetings." },
                    new List<List<CustomLine>> { new List<CustomLine> { "...Hmph" }, new List<CustomLine> { "Ah." }, new List<CustomLine> { "Greetings." } }
                    );

            // Strings convert implicitly to CustomLine. The third argument holds line groups, and
            // each inner list is one group.
            DialogueEventGenerator.GenerateEvent(
                    "GolemPlayed",
                    new List<CustomLine> { "It begins" },
                    new List<List<CustomLine>> { new List<CustomLine> { "Hm." }, new List<CustomLine> { "It begins" } }
                    );

            //This is when Golem is sacrificed, either by player or opponent
            DialogueEventGenerator.GenerateEvent(
                    "GolemSacrificed",
                    new List<CustomLine> { "So be it." },
                    new List<List<CustomLine> > { new List<CustomLine> { "...!" }, new List<CustomLine> { "So be it." } }

                    );
            //This is when the player hovers over a card that Golem deems good
            DialogueEventGenerator.GenerateEvent(
                    "GolemSelectableGood",
                    new List<CustomLine> { "Intriguing." },
                    new List<List<CustomLine> > { new List<CustomLine> { "Intriguing." }, new List<CustomLine> { "I do not object." } }

                    );
            //This is when the player hovers over a card that Golem deems bad to PayaCost or remove from deck
            DialogueEventGenerator.GenerateEvent(
                    "GolemSelectableBad",
                    new List<CustomLine> { "...Untrustworthy." },
                    new List<List<CustomLine> > { new List<CustomLine> { "...Untrustworthy." }, new List<CustomLine> { "Odd." } }

                    );
            //This is when Golem is attacked
            DialogueEventGenerator.GenerateEvent(
                    "GolemHurt",
                    new List<CustomLine> { "Ugh." },
                    new List<List<CustomLine> > { new List<CustomLine> { "...Painful." }, new List<CustomLine> { "Ugh." }, new List<CustomLine> { "Erosion." } }

                    );
            //This is when the player gives a card to Golem
            DialogueEventGenerator.GenerateEvent(
                    "GolemGivenSigil",
                    new List<CustomLine> { "Strength..." },
                    new List<List<CustomLine> > { new List<CustomLine> { "Power." }, new List<CustomLine> { "Rock on!" } }
                    );
            //This is when Golem is the card being selected during the trial
            DialogueEventGenerator.GenerateEvent(
                    "GolemTrial",
                    new List<CustomLine> { "Worthy...?" },
                    new List<List<CustomLine> > { new List<CustomLine> { "I volunteer myself" } }
                    );
        }
    }

    /// <summary>
    /// Answers the talking-card hooks with the event names from TalkingGolem.Init. No Golem event
    /// is registered for the Bone Lord case.
    /// </summary>
    public class GolemTalking : PaperTalkingCard
    {
        public override string OnDrawnDialogueId => "GolemDrawn";

        public override string OnAttackedDialogueId => "GolemHurt";

        public override string OnSacrificedDialogueId => "GolemSacrificed";

        public override string OnBecomeSelectableNegativeDialogueId => "GolemSelectableBad";

        public override string OnBecomeSelectablePositiveDialogueId => "GolemSelectableGood";

        public override string OnPlayFromHandDialogueId => "GolemPlayed";

        public override string OnDrawnFallbackDialogueId => "GolemPlayed";

        /// <summary>
        /// Card removal reuses the same event as hovering a card judged bad.
        /// </summary>
        public override string OnSelectedForCardRemoveDialogueId => "GolemSelectableBad";

        /// <summary>
        /// Builds a fresh dictionary on each read. Against LeshyBoss, drawing plays GolemPlayed by
        /// way of OnPlayFromHandDialogueId.
        /// </summary>
        public override Dictionary<Opponent.Type, string> OnDrawnSpecialOpponentDialogueIds => new Dictionary<Opponent.Type, string>
        {
            { Opponent.Type.LeshyBoss, OnPlayFromHandDialogueId }
        };

        /// <summary>
        /// The same speaker type is used for the Fiend and Slippy cards as well.
        /// </summary>
        public override DialogueEvent.Speaker SpeakerType => DialogueEvent.Speaker.Stoat;

        public override string OnSelectedForCardMergeDialogueId => "GolemGivenSigil";

        public override string OnSelectedForDeckTrialDialogueId => "GolemTrial";

        /// <summary>
        /// Delays by one end-of-frame wait, then runs the base routine as a nested coroutine and
        /// finishes once it finishes.
        /// </summary>
        public override IEnumerator OnShownForCardSelect(bool forPositiveEffect)
        {
            yield return new WaitForEndOfFrame();
            yield return base.OnShownForCardSelect(forPositiveEffect);
            yield break;
        }
    }
}
