/*
 * Builds the Fiend card's animated talking portrait, registers the dialogue it speaks, and ties
 * card-game moments to those lines. TalkingFiend.Init loads a prefab from Plugin.FiendBundle,
 * attaches a CharacterFace with eyes and a mouth, fills one Neutral sprite set, moves the portrait
 * onto the offscreen card layers and registers nine named dialogue events. Init must run after the
 * bundle is loaded and before any FiendTalking card speaks. FiendTalking links to Init only
 * through those event names: each override returns a string that must equal a name passed to
 * GenerateEvent.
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
    static class TalkingFiend
    {
        /// <summary>
        /// Holds the configured portrait once Init has run and stays null until then.
        /// </summary>
        public static GameObject Face;

        public static void Init()
        {
            // LoadAsset needs the bundle loaded and an asset with this name in it; a null result
            // makes the AddComponent call on the next line throw.
            Face = Plugin.FiendBundle.LoadAsset<GameObject>("FiendAnimatedPortrait");

            var faceComponents = Face.AddComponent<CharacterFace>();
            // The prefab must contain Anim, Anim/Body, Anim/Body/Eyes and Anim/Body/Mouth.
            // Transform.Find returns null for a missing path, and the chained GetComponent or
            // gameObject call would then throw a NullReferenceException.
            faceComponents.anim = Face.transform.Find("Anim").GetComponent<Animator>();
            faceComponents.eyes = Face.transform.Find("Anim/Body/Eyes").gameObject.AddComponent<CharacterEyes>();
            faceComponents.mouth = Face.transform.Find("Anim/Body/Mouth").gameObject.AddComponent<CharacterMouth>();
            faceComponents.face = Face.transform.Find("Anim/Body").GetComponent<SpriteRenderer>();
            // Only a Neutral entry is given, so the face has sprites for that one emotion. The
            // face, open eyes and closed mouth reuse the sprites already on the prefab's
            // renderers. Closed eyes and open mouth are built from separate textures with a pivot
            // of (0.5, 0), which is centred horizontally and sits on the bottom edge.
            faceComponents.emotionSprites = new List<CharacterFace.EmotionSprites>()
            {
                new CharacterFace.EmotionSprites
                {
                    // eyesOpenEmission requires an Emission child under the eyes, because a null
                    // result from Find makes the .gameObject access throw.
                    emotion = Emotion.Neutral,
                    face = faceComponents.face.sprite,
                    eyesOpen = faceComponents.eyes.GetComponent<SpriteRenderer>().sprite,
                    mouthClosed = faceComponents.mouth.GetComponent<SpriteRenderer>().sprite,

                    eyesClosed = TextureLoadUtility.ConvertTexToSprite(Tools.LoadTexture("FFRE_fiendclosedeyes"), new Vector2(0.5f, 0.0f)), // Added manually for TalkingCard
                    eyesOpenEmission = faceComponents.eyes.transform.Find("Emission").gameObject.GetComponent<SpriteRenderer>().sprite,
                    mouthOpen = TextureLoadUtility.ConvertTexToSprite(Tools.LoadTexture("FFRE_fiendmouthopen"), new Vector2(0.5f, 0.0f)), // Added manually for TalkingCard
                }
            };
            faceComponents.voiceSoundId = "kobold_voice";
            faceComponents.voiceSoundPitch = 2f;
            faceComponents.eyes.blinkRate = 3f;

            // Set all face layers to offscreen
            int cardOffscreenLayer = LayerMask.NameToLayer("CardOffscreen");
            // GetComponentsInChildren returns Face's own Transform along with every descendant, so
            // the whole portrait moves to CardOffscreen. NameToLayer returns -1 for an unknown
            // name, and Unity rejects that as a layer, so both layer names must exist.
            foreach (var child in Face.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = cardOffscreenLayer;
            }
            Face.layer = cardOffscreenLayer;
            // This must come after the loop. The loop first puts the Emission object on
            // CardOffscreen like everything else, and this step then moves it to
            // CardOffscreenEmission; in the reverse order the loop would overwrite it. The ?.
            // leaves emissionRenderer null when there is no Emission child, and the if then skips
            // the layer change.
            faceComponents.eyes.emissionRenderer = faceComponents.eyes.transform.Find("Emission")?.GetComponent<SpriteRenderer>();
            if (faceComponents.eyes.emissionRenderer != null)
            {
                faceComponents.eyes.emissionRenderer.gameObject.layer = LayerMask.NameToLayer("CardOffscreenEmission");
            }

            // Dialogue

            DialogueEventGenerator.GenerateEvent(
                    "FiendDrawn",
                    new List<CustomLine> { "Expecting someone else?" },
                    new List<List<CustomLine>> { new List<CustomLine> { "Here I come!" }, new List<CustomLine> { "Finally, some action!" } }
                    );

            // Each call passes an event name, one list of lines and a list of line groups. Plain
            // strings convert implicitly to CustomLine. Two strings in one inner list, as in the
            // second group here, form a single two-line group.
            DialogueEventGenerator.GenerateEvent(
                    "FiendPlayed",
                    new List<CustomLine> { "SHOWTIME!" },
                    new List<List<CustomLine>> { new List<CustomLine> { "Right, then!" }, new List<CustomLine> { "Let's kick some", "paper a$&!" } }
                    );

            //This is when Fiend is sacrificed, either by player or opponent
            DialogueEventGenerator.GenerateEvent(
                    "FiendSacrificed",
                    new List<CustomLine> { "Oh, you assho--!" },
                    new List<List<CustomLine>> { new List<CustomLine> { "Wait, what the fu--" }, new List<CustomLine> { "Hold u--." } }

                    );
            //This is when the player hovers over a card that fiend deems good
            DialogueEventGenerator.GenerateEvent(
                    "FiendSelectableGood",
                    new List<CustomLine> { "...Oh?" },
                    new List<List<CustomLine> > { new List<CustomLine> { "What's this?" }, new List<CustomLine> { "May as well!" } }

                    );
            //This is when the player hovers over a card that Fiend deems bad to PayaCost or remove from deck
            DialogueEventGenerator.GenerateEvent(
                    "FiendSelectableBad",
                    new List<CustomLine> { "These people give me", "the g&$#%&@ creeps..." },
                    new List<List<CustomLine>> { new List<CustomLine> { "These people give me", "the g&$#%&@ creeps..." }
                    }
                    );
            //This is when Fiend is attacked
            DialogueEventGenerator.GenerateEvent(
                    "FiendHurt",
                    new List<CustomLine> { "S@#$!" },
                    new List<List<CustomLine>> { new List<CustomLine> { "Mother&@$#&$!" }, new List<CustomLine> { "S@#$!" }, new List<CustomLine> { "F$#@!" } }

                    );
            //This is when the player gives a card to Fiend
            DialogueEventGenerator.GenerateEvent(
                    "FiendGivenSigil",
                    new List<CustomLine> { "Oh, hell yeah!" },
                    new List<List<CustomLine> > { new List<CustomLine> { "NOW THAT'S", "MORE LIKE IT" }, new List<CustomLine> { "I'm here to kick a$&", "and take names!" } }
                    );
            //This is when Fiend see's Bone Lord
            DialogueEventGenerator.GenerateEvent(
                    "FiendBoneLord",
                    new List<CustomLine> { "What the f#@&", "is wrong w--" },
                    new List<List<CustomLine> > { new List<CustomLine> { "What the f#@&", "is wrong w--" }, new List<CustomLine> { "F@$&in' di--" } }
                    );
            //This is when Fiend is the card being selected during the trial
            DialogueEventGenerator.GenerateEvent(
                    "FiendTrial",
                    new List<CustomLine> { "Here goes nothin..." },
                    new List<List<CustomLine> > { new List<CustomLine> { "Here goes nothin..." } }
                    );
        }
    }

    /// <summary>
    /// Connects the talking-card hooks to the events that TalkingFiend.Init registers, matched by
    /// exact name, so a misspelt id matches no registered event.
    /// </summary>
    public class FiendTalking : PaperTalkingCard
    {
        public override string OnDrawnDialogueId => "FiendDrawn";

        public override string OnAttackedDialogueId => "FiendHurt";

        public override string OnSacrificedDialogueId => "FiendSacrificed";

        public override string OnBecomeSelectableNegativeDialogueId => "FiendSelectableBad";

        public override string OnBecomeSelectablePositiveDialogueId => "FiendSelectableGood";

        public override string OnPlayFromHandDialogueId => "FiendPlayed";

        /// <summary>
        /// Reuses the FiendPlayed event rather than a separate fallback event.
        /// </summary>
        public override string OnDrawnFallbackDialogueId => "FiendPlayed";

        /// <summary>
        /// Card removal plays the event registered as FiendBoneLord.
        /// </summary>
        public override string OnSelectedForCardRemoveDialogueId => "FiendBoneLord";

        /// <summary>
        /// Builds a new dictionary on every read. Drawing against LeshyBoss maps to FiendPlayed by
        /// way of OnPlayFromHandDialogueId.
        /// </summary>
        public override Dictionary<Opponent.Type, string> OnDrawnSpecialOpponentDialogueIds => new Dictionary<Opponent.Type, string>
        {
            { Opponent.Type.LeshyBoss, OnPlayFromHandDialogueId }
        };

        public override DialogueEvent.Speaker SpeakerType => DialogueEvent.Speaker.Stoat;

        public override string OnSelectedForCardMergeDialogueId => "FiendGivenSigil";

        public override string OnSelectedForDeckTrialDialogueId => "FiendTrial";

        /// <summary>
        /// Waits for the end of the current frame and then yields the base IEnumerator. Unity runs
        /// that nested routine to completion before this one ends.
        /// </summary>
        public override IEnumerator OnShownForCardSelect(bool forPositiveEffect)
        {
            yield return new WaitForEndOfFrame();
            yield return base.OnShownForCardSelect(forPositiveEffect);
            yield break;
        }
    }
}
