/*
 * Checks that creating the plugin once through Loaded.Plugin fills the game's registries (cards,
 * tribes, special triggers, dialogue, audio clips, a pelt, a challenge and its region) and that
 * two sigils act as intended on cards built straight on a slot. Sigil coroutines are driven to
 * completion with Loaded.Run. Tests that change shared static state, such as the added audio
 * lists, the run's region tier and the active challenges, undo it in finally blocks. Later tests
 * depend on that cleanup, because they all share one loaded plugin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiskCardGame;
using InscryptionAPI.Ascension;
using InscryptionAPI.Card;
using InscryptionAPI.Pelts;
using TalkingCardUtility;
using UnityEngine;
using Xunit;

namespace FiendscryptionReheated.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, but the Lazy in Loaded creates the plugin
        /// only on the first read. Reading it here makes sure the registries are filled before any
        /// test body looks at them.
        /// </summary>
        public PluginTests()
        {
            Assert.NotNull(Loaded.Plugin);
        }

        /// <summary>
        /// Builds a card with base attack 1 and health 2, which the stat assertions below count
        /// from. Giving it a fresh CardSlot puts it on the board; one test later clears Slot to
        /// take it off again.
        /// </summary>
        private static PlayableCard OnBoard(Ability[] abilities, params Tribe[] tribes)
        {
            PlayableCard card = new GameObject("card").AddComponent<PlayableCard>();
            card.Info = CardManager.New("Test", "card", "card", 1, 2, "").AddAbilities(abilities).AddTribes(tribes);
            card.Slot = new CardSlot();
            return card;
        }

        [Fact]
        public void AwakeRegistersEveryCard()
        {
            // Every card name the plugin is expected to register. A name missing here goes
            // unchecked.
            foreach (string name in new[] { "FF_GolemTalking", "FF_SlippyTalking", "FF_GasCloud", "FF_FiendTalking", "FF_Eye1", "FF_Eye2", "FF_Eye3", "FF_Contraband" })
            {
                Assert.True(CardLoader.GetCardByName(name) != null, name + " is not registered");
            }
        }

        [Theory]
        [InlineData("FF_GolemTalking", typeof(GolemTalking))]
        [InlineData("FF_SlippyTalking", typeof(SlippyTalking))]
        [InlineData("FF_FiendTalking", typeof(FiendTalking))]
        public void TalkingCardHasItsFaceAbilityAndLines(string name, Type talkingType)
        {
            CardInfo card = CardLoader.GetCardByName(name);
            Assert.NotNull(card.animatedPortrait.GetComponent<CharacterFace>());
            Assert.True(card.onePerDeck);
            // The card must list the id of a registered special trigger whose behaviour is exactly
            // the given talking type. A trigger registered under another type, or not attached to
            // this card, fails this check.
            Assert.Contains(SpecialTriggeredAbilityManager.NewSpecialTriggers, s => s.AbilityBehaviour == talkingType && card.specialAbilities.Contains(s.Id));

            // The cast requires every talking type passed in to derive from PaperTalkingCard. The
            // component is only created so its dialogue ids can be read.
            PaperTalkingCard talking = (PaperTalkingCard)new GameObject(name).AddComponent(talkingType);
            List<string> ids = new List<string>
            {
                talking.OnDrawnDialogueId, talking.OnAttackedDialogueId, talking.OnSacrificedDialogueId,
                talking.OnBecomeSelectableNegativeDialogueId, talking.OnBecomeSelectablePositiveDialogueId,
                talking.OnPlayFromHandDialogueId, talking.OnDrawnFallbackDialogueId, talking.OnSelectedForCardRemoveDialogueId,
                talking.OnSelectedForCardMergeDialogueId, talking.OnSelectedForDeckTrialDialogueId
            };
            ids.AddRange(talking.OnDrawnSpecialOpponentDialogueIds.Values);
            foreach (string id in ids)
            {
                // An id counts only if some dialogue event has that id and at least one main line.
                // Ids that are registered but empty fail with the id in the message.
                Assert.True(DialogueDataUtil.Data.events.Any(e => e.id == id && e.mainLines.lines.Count > 0), id + " has no lines");
            }
        }

        [Fact]
        public void AudioLookupsFindTheAddedClips()
        {
            AudioController audio = new AudioController();
            // This lookup uses the asset name with its extension, unlike the test clips below.
            Assert.NotNull(audio.GetAudioClip("slippy_talk.wav"));

            AudioClip sfx = new AudioClip { name = "test_sfx" };
            AudioClip loop = new AudioClip { name = "test_loop" };
            Plugin.addedSfx.Add(sfx);
            Plugin.addedLoops.Add(loop);
            try
            {
                Assert.Same(sfx, audio.GetAudioClip("test_sfx"));
                Assert.Same(sfx, audio.GetAudioClip("test_sfx"));
                // Two lookups of the same clip must leave exactly one copy in audio.SFX. A lookup
                // that appended the clip on every call would fail here.
                Assert.Single(audio.SFX, sfx);
                Assert.Same(loop, audio.GetLoopClip("test_loop"));
            }
            finally
            {
                // addedSfx and addedLoops are static lists. Leaving the test clips in them would
                // leak into later tests.
                Plugin.addedSfx.Remove(sfx);
                Plugin.addedLoops.Remove(loop);
            }
        }

        [Fact]
        public void NamedCardsExistAndGasCloudHasItsArt()
        {
            // ErraticLeaveBehind holds a card name. The card it names must itself be registered.
            Assert.NotNull(CardLoader.GetCardByName(CardLoader.GetCardByName("FF_SlippyTalking").GetExtendedProperty("ErraticLeaveBehind")));
            CardInfo minion = CardLoader.GetCardByName(CardLoader.GetCardByName("FF_FiendTalking").GetExtendedProperty("LegionCardOverride"));
            Assert.NotNull(minion);
            // The LegionCardOverride minion must carry the plugin's demon tribe.
            Assert.Contains(Plugin.DemonTribe, minion.tribes);

            CardInfo gas = CardLoader.GetCardByName("FF_GasCloud");
            Assert.Equal("FF_Gas_Cloud", gas.portraitTex.texture.name);
            Assert.Equal("FF_Gas_Cloud_Poison_e", gas.emissivePortraitTex.texture.name);
            Assert.Equal("Yes", gas.GetExtendedProperty("PreventBones"));
        }

        [Fact]
        public void ElevenTribesAndTheCardsOfThem()
        {
            List<TribeManager.TribeInfo> tribes = TribeManager.NewTribes.FindAll(t => t.guid == Plugin.PluginGuid);
            // Counts distinct tribes only, so one tribe registered twice still counts as one
            // toward the eleven.
            Assert.Equal(11, tribes.Select(t => t.tribe).Distinct().Count());
            Assert.All(tribes, t => Assert.NotNull(t.icon));

            string[] eyeNames = { "FF_Eye1", "FF_Eye2", "FF_Eye3" };
            CardInfo[] eyes = eyeNames.Select(CardLoader.GetCardByName).ToArray();
            Assert.All(eyes, eye => Assert.Contains(Plugin.OrganTribe, eye.tribes));
            Assert.All(eyes, eye => Assert.NotNull(eye.animatedPortrait.GetComponent<CharacterFace>()));
            // The first emotion sprite needs an open-mouth frame.
            Assert.All(eyes, eye => Assert.NotNull(eye.animatedPortrait.GetComponent<CharacterFace>().emotionSprites[0].mouthOpen));
            // Three distinct portraits means each eye has its own portrait object, not one shared
            // between them.
            Assert.Equal(3, eyes.Select(eye => eye.animatedPortrait).Distinct().Count());

            Assert.Contains(Plugin.DemonTribe, CardLoader.GetCardByName("FF_FiendTalking").tribes);
        }

        [Fact]
        public void ShittySacrificeGrowsOnlyOnOtherPoopCardsDyingOutsideCombat()
        {
            PlayableCard card = OnBoard(new[] { Plugin.GiveShittySacrifice.ability }, Plugin.PoopTribe);
            Plugin.GiveShittySacrifice sigil = card.gameObject.AddComponent<Plugin.GiveShittySacrifice>();
            PlayableCard poop = OnBoard(new Ability[0], Plugin.PoopTribe);
            PlayableCard other = OnBoard(new Ability[0], Plugin.MeatTribe);

            // Mirrors the game by running OnOtherCardDie only when RespondsToOtherCardDie accepts
            // the death.
            void Dies(PlayableCard dead, bool fromCombat)
            {
                if (sigil.RespondsToOtherCardDie(dead, dead.Slot, fromCombat, null))
                {
                    Loaded.Run(sigil.OnOtherCardDie(dead, dead.Slot, fromCombat, null));
                }
            }

            Dies(poop, false);
            Dies(poop, false);
            // Two poop-tribe deaths outside combat take the card from 1/2 to 3/4, so each death
            // adds one attack and one health.
            Assert.Equal((3, 4), (card.Attack, card.Health));

            Dies(poop, true);
            Dies(other, false);
            // None of the calls below may change the stats: a combat death, a card of another
            // tribe, the sigil's own card, and any death once the card has left its slot.
            Dies(card, false);
            card.Slot = null;
            Dies(poop, false);
            Assert.Equal((3, 4), (card.Attack, card.Health));
        }

        [Fact]
        public void EternalAvoidsExactlyTheHitsRolledUnderAQuarter()
        {
            const int Seed = 1234;
            UnityEngine.Random.InitState(Seed);
            // Records which of the first 40 rolls from this seed fall under 0.25. Requiring both
            // outcomes makes sure both branches are exercised without depending on the exact
            // values.
            bool[] avoided = Enumerable.Range(0, 40).Select(_ => UnityEngine.Random.value < 0.25f).ToArray();
            Assert.Contains(true, avoided);
            Assert.Contains(false, avoided);

            PlayableCard eternal = OnBoard(new[] { Plugin.GiveEternal.ability });
            // Reseeding makes TakeDamage draw the same sequence, one roll per hit, so each hit
            // lines up with its recorded outcome.
            UnityEngine.Random.InitState(Seed);
            foreach (bool isAvoided in avoided)
            {
                int before = eternal.Health;
                Loaded.Run(eternal.TakeDamage(1, null));
                Assert.Equal(isAvoided ? before : before - 1, eternal.Health);
            }

            PlayableCard plain = OnBoard(new Ability[0]);
            foreach (bool _ in avoided)
            {
                Loaded.Run(plain.TakeDamage(1, null));
            }
            // A card without the sigil loses every hit: 2 minus 40 hits gives -38.
            Assert.Equal(2 - avoided.Length, plain.Health);

            UnityEngine.Random.InitState(Seed);
            float firstRoll = UnityEngine.Random.value;
            UnityEngine.Random.InitState(Seed);
            // A zero-damage hit must not draw a roll, so the next value is still the seed's first
            // roll.
            Loaded.Run(eternal.TakeDamage(0, null));
            Assert.Equal(firstRoll, UnityEngine.Random.value);
        }

        [Fact]
        public void ContrabandIsAPeltOfGbcNatureCards()
        {
            // Exactly one pelt may use this card name.
            PeltManager.PeltData pelt = Assert.Single(PeltManager.AllNewPelts, p => p.peltCardName == "FF_Contraband");
            Assert.False(pelt.isSoldByTrapper);
            Assert.Contains(Trait.Pelt, CardLoader.GetCardByName("FF_Contraband").traits);

            List<CardInfo> choices = pelt.CardChoices();
            Assert.Contains(choices, c => c.name == "FF_FiendTalking");
            // Every choice must be a Nature-temple card in the GBC pack. The card name is the
            // failure message.
            Assert.All(choices, c => Assert.True(c.temple == CardTemple.Nature && c.metaCategories.Contains(CardMetaCategory.GBCPack), c.name));
        }

        [Fact]
        public void FinalBossChallengeSwapsOnlyTheLastRegion()
        {
            AscensionChallengeInfo challenge = Assert.Single(ChallengeManager.NewInfos, c => c.Challenge.challengeType == Plugin.MotherChallenge).Challenge;
            Assert.Equal("F1N@L B05S", challenge.title);
            Assert.Equal("MotherOrbSkull", challenge.iconSprite.texture.name);
            Assert.Equal("MotherOrbSkull_active", challenge.activatedSprite.texture.name);

            List<RegionData> regions = RegionProgression.Instance.regions;
            try
            {
                RunState.Run.regionTier = regions.Count - 1;
                // Without the challenge, the last tier resolves to the normal last region.
                Assert.Same(regions[regions.Count - 1], RunState.CurrentMapRegion);

                AscensionSaveData.Data.activeChallenges.Add(Plugin.MotherChallenge);
                RegionData moon = RunState.CurrentMapRegion;
                Assert.Equal(Plugin.PluginGuid + ".Moon", moon.name);
                // The replacement region's final node row holds a single node, which must be a
                // Prospector boss battle.
                BossBattleNodeData boss = Assert.IsType<BossBattleNodeData>(Assert.Single(moon.predefinedNodes.nodeRows.Last()));
                Assert.Equal(Opponent.Type.ProspectorBoss, boss.bossType);

                RunState.Run.regionTier = regions.Count - 2;
                // The challenge is still active here, yet the second-to-last tier must return its
                // own region.
                Assert.Same(regions[regions.Count - 2], RunState.CurrentMapRegion);
            }
            finally
            {
                // Clearing all active challenges and resetting the tier to 0 returns the shared
                // run state to a known start for later tests.
                AscensionSaveData.Data.activeChallenges.Clear();
                RunState.Run.regionTier = 0;
            }
        }

        [Fact]
        public void TexturesLoadFromTheEmbeddedPngs()
        {
            // The placeholder PNGs are 1x1; LoadTex starts from a 2x2 texture. TestArt.FF_Eternal.png
            // is embedded in this test assembly, which calls LoadTex.
            Texture2D tex = TextureLoadUtility.LoadTex("TestArt/FF_Eternal.png");
            Assert.Equal((1, 1), (tex.width, tex.height));

            // Tools.LoadTexture must give the same result with or without the ".png" suffix, name
            // the texture without it, and return null for a null name.
            Texture2D bare = Tools.LoadTexture("FF_Eternal");
            Texture2D withExtension = Tools.LoadTexture("FF_Eternal.png");
            Assert.Equal("FF_Eternal", bare.name);
            Assert.Equal((bare.name, bare.width, bare.height), (withExtension.name, withExtension.width, withExtension.height));
            Assert.Null(Tools.LoadTexture(null));
        }
    }
}
