/*
 * Registers the mod's content with the game at load: tribes, talking and terrain cards, a pelt,
 * two sigils, a challenge and a replacement final map region. It then applies every Harmony patch
 * in this assembly. Awake runs the registration in a fixed order because later steps read static
 * fields that earlier steps set, such as the tribe values and the talking portraits. The patches
 * connect that stored state to the game: the region getter swaps in MotherRegion while
 * MotherChallenge is active, the damage prefix checks for the Eternal ability id, and the audio
 * prefixes copy the static clip lists into the audio controller.
 */
using BepInEx;
using BepInEx.Logging;
using DiskCardGame;
using HarmonyLib;
using InscryptionAPI.Ascension;
using InscryptionAPI.Card;
using InscryptionAPI.Guid;
using InscryptionAPI.Pelts;
using NevernamedsSigils;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using InscryptionAPI.Sound;

namespace FiendscryptionReheated
{
    /// <summary>
    /// BepInEx loads the three hard dependencies before this plugin and will not load it without
    /// them; the JSON loader is only ordered first when it is installed.
    /// </summary>
    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    [BepInDependency("cyantist.inscryption.api")]
    [BepInDependency("nevernamed.inscryption.sigils")]
    [BepInDependency("spapi.inscryption.configemissions")]
    [BepInDependency("MADH.inscryption.JSONLoader", BepInDependency.DependencyFlags.SoftDependency)]
    public class Plugin : BaseUnityPlugin
    {
        public const string PluginGuid = "Talbelia.Inscryption.FiendscryptionReheated";
        public const string PluginName = "FiendscryptionReheated";
        public const string PluginVersion = "0.0.1";
        /// <summary>
        /// Assigned from the plugin's own logger near the end of Awake and null before that, so
        /// code run during card, sigil or pelt registration cannot use it.
        /// </summary>
        public static ManualLogSource Log;

        public static AssetBundle FiendBundle;
        public static GameObject GolemPortrait;
        public static GameObject OrbPortrait;

        /// <summary>
        /// Set by AddFinalChallenge and read by ReplaceRegion on every CurrentMapRegion lookup.
        /// </summary>
        public static AscensionChallenge MotherChallenge;
        public static RegionData MotherRegion;

        /// <summary>
        /// Each tribe field is filled in by addTribes. Until then it holds the default enum value,
        /// so any card registration that tags one of these tribes has to come after addTribes.
        /// </summary>
        public static Tribe WormTribe;
        public static Tribe CadaverTribe;
        public static Tribe DemonTribe;
        public static Tribe FetusTribe;
        public static Tribe GhostTribe;
        public static Tribe HumanoidTribe;
        public static Tribe MaggotTribe;
        public static Tribe MeatTribe;
        public static Tribe OrganTribe;
        public static Tribe PoopTribe;
        public static Tribe SkeletonTribe;

        /// <summary>
        /// Clips in these lists are appended to the AudioController's lists the next time it looks
        /// up a clip or loop.
        /// </summary>
        public static List<AudioClip> addedSfx = new List<AudioClip>();
        public static List<AudioClip> addedLoops = new List<AudioClip>();

        public void Awake()
        {
            // The bundle is embedded in this assembly under its resource name. If that name stops
            // matching, the stream is null and the bundle never loads. The bundle reads from the
            // stream while it is in use, so the stream stays open.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("FiendscryptionReheated.Resources.motherorbbundle");
            FiendBundle = AssetBundle.LoadFromStream(stream);
            // Replaces the list with a fresh empty one, so loops have to be added after this
            // point.
            addedLoops = new List<AudioClip>();

            // Tribes come first because AddFiend, AddImpMinion and AddEyes tag cards with
            // DemonTribe and OrganTribe, which are only set here.
            addTribes();

            // The face Init calls come before the cards because the Add methods copy the Face
            // fields into animatedPortrait at registration time; calling Init later would leave
            // the cards with whatever those fields held beforehand.
            TalkingGolem.Init();
            TalkingSlippy.Init();
            TalkingFiend.Init();
            Eyes.Init();

            // AddContraband has to run before addPelt, which looks up FF_Contraband by name.
            AddGolem();
            AddGasCloud();
            AddSlippy();
            AddFiend();
            AddImpMinion();
            AddEyes();
            AddContraband();

            // AddFinalRegion indexes RegionProgression's regions list, so that list must already
            // be loaded when Awake runs.
            AddFinalChallenge();
            AddFinalRegion();

            CreateSigilShittySacrifice();
            CreateSigilEternal();

            Logger.LogInfo("Adding pelt: FF_Contraband");
            addPelt();
            Logger.LogInfo("Added pelt!");

            Log = this.Logger;
            Logger.LogInfo("Loaded FiendscryptionReheated!");

            // Patching comes last, so no patched getter or prefix can run before MotherChallenge,
            // MotherRegion and the sigil ids are set.
            var harmony = new Harmony(PluginGuid);
            harmony.PatchAll();
        }

        #region initializers

        /// <summary>
        /// Builds a pelt from the FF_Contraband card and keeps it out of the trapper's stock. The
        /// delegate recomputes the trade pool each time it is called, returning every Nature-temple
        /// card in the GBC pack category. The three numbers are passed to PeltManager unchanged.
        /// </summary>
        public void addPelt()
        {
            PeltManager.PeltData pelt = PeltManager.New(Plugin.PluginGuid, CardLoader.GetCardByName("FF_Contraband"), 0, 1, 4, delegate
            {
                return CardManager.AllCardsCopy.FindAll((CardInfo a) => a.temple == CardTemple.Nature && a.metaCategories.Contains(CardMetaCategory.GBCPack));
            });
            pelt.isSoldByTrapper = false;
        }

        public void AddGolem()
        {
            // Registered under the FF prefix. GolemTalking is the special ability id created by
            // the field initializer at the bottom of the class, which runs when the plugin object
            // is constructed, before Awake.
            CardInfo golem = CardManager.New("FF", "GolemTalking", "Golem", 1, 2, "OMGGG YAS QUEEENNNNN.")
                    .SetCost(1, 0, 0)
                    .AddAbilities(Landscaper.ability, RockEater.ability)
                    .AddSpecialAbilities(GolemTalking)
                    .AddMetaCategories(CardMetaCategory.TraderOffer)
                    .AddTraits(Trait.Terrain)
                    .AddAppearances(CardAppearanceBehaviour.Appearance.TerrainLayout, CardAppearanceBehaviour.Appearance.AnimatedPortrait);
            CardManager.Add("FF", golem);

            golem.SetExtendedProperty("BannedSigilTransferVictim", "Yes");
            golem.SetExtendedProperty("BannedSigilTransferTarget", "Yes");

            golem.animatedPortrait = TalkingGolem.Face;
            golem.onePerDeck = true;
            // Reports whether TalkingGolem.Init produced a face to assign.
            Debug.Log("Golem has animated portrait: " + (golem.animatedPortrait != null));

        }

        public void AddSlippy()
        {
            CardInfo slippy = CardManager.New("FF", "SlippyTalking", "Slippy", 1, 2, "A grown Frog that constantly builds gas within herself.")
                .SetCost(1, 0, 0)
                .AddAbilities(Erratic.ability)
                .AddMetaCategories(CardMetaCategory.TraderOffer)
                .AddSpecialAbilities(SlippyTalking)
                .AddTribes(Tribe.Reptile)
                .AddAppearances(CardAppearanceBehaviour.Appearance.TerrainLayout, GuidManager.GetEnumValue<CardAppearanceBehaviour.Appearance>("spapi.inscryption.configemissions", "ConfigurableEmissionColor"));
            CardManager.Add("FF", slippy);

            // The leave-behind value names the gas cloud card by its full FF_ name, so renaming
            // GasCloud in AddGasCloud breaks this link. The colour is a hex RGB string read
            // through the configurable emission appearance added above.
            slippy.SetExtendedProperty("ErraticLeaveBehind", "FF_GasCloud");
            slippy.SetExtendedProperty("customEmissionColor", "#E2FFA5");

            slippy.animatedPortrait = TalkingSlippy.Face;
            slippy.onePerDeck = true;
            Debug.Log("Slippy has animated portrait: " + (slippy.animatedPortrait != null));


        }

        public void AddGasCloud()
        {
            // Carries no meta categories; in this file it is referenced only through Slippy's
            // leave-behind property.
            CardInfo gasCloud = CardManager.New("FF", "GasCloud", "Gas Cloud", 1, 1, "Ultra Mega supercharged doom bringing Atomic Gas Cloud.")
                    .SetCost(1, 0, 0)
                    .SetPortrait(Tools.LoadTexture("FF_Gas_Cloud"))
                    .SetEmissivePortrait(Tools.LoadTexture("FF_Gas_Cloud_Poison_e"))
                    .AddAbilities(Ability.SkeletonStrafe, Doomed.ability)
                    .AddTraits(Trait.Terrain)
                    .AddAppearances(CardAppearanceBehaviour.Appearance.AnimatedPortrait);
            CardManager.Add("FF", gasCloud);
            gasCloud.SetExtendedProperty("PreventBones", "Yes");

        }

        public void AddFiend()
        {
            // Uses DemonTribe, so it depends on addTribes having run. LegionCardOverride below
            // points Legion at the FF_Imp_Minion card registered by AddImpMinion.
            CardInfo fiend = CardManager.New("FF", "FiendTalking", "Fiend", 1, 2, "A strange purple Imp bearing summoning and pyrotechnical capabilities.")
                .SetCost(2, 0, 0)
                .AddAbilities(Legion.ability)
                .AddMetaCategories(CardMetaCategory.GBCPack)
                .AddSpecialAbilities(FiendTalking)
                .AddTribes(DemonTribe)
                .AddAppearances(CardAppearanceBehaviour.Appearance.TerrainLayout, CardAppearanceBehaviour.Appearance.HologramPortrait);

            CardManager.Add("FF", fiend);
            fiend.SetExtendedProperty("LegionCardOverride", "FF_Imp_Minion");

            fiend.animatedPortrait = TalkingFiend.Face;
            fiend.onePerDeck = true;
            Debug.Log("Fiend has animated portrait: " + (fiend.animatedPortrait != null));


        }

        public void AddImpMinion()
        {
            // No cost, abilities or meta categories are set; the Fiend's LegionCardOverride is
            // what refers to it.
            CardInfo impMinion = CardManager.New("FF", "Imp_Minion", "Imp Minion", 1, 1, "A lesser Imp summoned to the Fiend's side.")
                    .AddTribes(DemonTribe);
            CardManager.Add("FF", impMinion);
        }

        public void AddEyes()
        {

            // Three OrganTribe terrain cards that differ only in cost, one vanilla ability and
            // which Eyes face they show; all three need Eyes.Init to have run first.
            CardInfo gazingEye = CardManager.New("FF", "Eye1", "Gazing Eye", 1, 1, "OMGGG YAS QUEEENNNNN.")
                    .SetCost(0, 0, 0)
                    .AddAbilities(Ability.Quills)
                    .AddTraits(Trait.Terrain)
                    .AddTribes(OrganTribe)
                    .AddAppearances(CardAppearanceBehaviour.Appearance.TerrainLayout);
            CardManager.Add("FF", gazingEye);

            gazingEye.animatedPortrait = Eyes.Face;

            CardInfo bloodshotEye = CardManager.New("FF", "Eye2", "Bloodshot Eye", 1, 1, "OMGGG YAS QUEEENNNNN.")
                    .SetCost(1, 0, 0)
                    .AddAbilities(Ability.Sniper)
                    .AddTraits(Trait.Terrain)
                    .AddTribes(OrganTribe)
                    .AddAppearances(CardAppearanceBehaviour.Appearance.TerrainLayout);
            CardManager.Add("FF", bloodshotEye);

            bloodshotEye.animatedPortrait = Eyes.Face2;

            CardInfo diplopicEye = CardManager.New("FF", "Eye3", "Diplopic Eye", 1, 1, "OMGGG YAS QUEEENNNNN.")
                    .SetCost(1, 0, 0)
                    .AddAbilities(Ability.SplitStrike)
                    .AddTraits(Trait.Terrain)
                    .AddTribes(OrganTribe)
                    .AddAppearances(CardAppearanceBehaviour.Appearance.TerrainLayout);
            CardManager.Add("FF", diplopicEye);

            diplopicEye.animatedPortrait = Eyes.Face3;
        }

        public void AddContraband()
        {
            // A Pelt-trait card with 0 power and 2 health. Its full name, FF_Contraband, is the
            // lookup key that addPelt uses.
            CardInfo contraband = CardManager.New("FF", "Contraband", "Contraband", 0, 2, "Goods smuggled past the trapper.")
                    .AddTraits(Trait.Pelt);
            CardManager.Add("FF", contraband);
        }

        /// <summary>
        /// Awake calls this after the cards. Until it is called, MotherChallenge keeps its default
        /// value.
        /// </summary>
        public void AddFinalChallenge()
        {
            // Registers the challenge, passing 50 and the two icon textures unchanged, and keeps
            // only its challengeType enum value, which ReplaceRegion checks against the save data.
            MotherChallenge = ChallengeManager.Add(PluginGuid, "F1N@L B05S", "Leshy is repl@ced as the f1nal boss of the rVn. M0ther 0rb 1s w@tching.", 50, Tools.LoadTexture("MotherOrbSkull"), Tools.LoadTexture("MotherOrbSkull_active")).Challenge.challengeType;
        }

        /// <summary>
        /// Awake calls this after AddFinalChallenge. Because it reads regions[0] and regions[1],
        /// RegionProgression has to be loaded and hold at least two regions.
        /// </summary>
        public void AddFinalRegion()
        {
            // Used to build both the region name and the node set name.
            string name = "Moon";
            RegionData firstRegion = RegionProgression.Instance.regions[0];
            RegionData secondRegion = RegionProgression.Instance.regions[1];
            RegionData motherRegion = new RegionData
            {
                ambientLoopId = "boss_prospector_ambient",
                boardLightColor = new Color32(255, 225, 160, 255),
                cardsLightColor = new Color32(255, 225, 160, 255)
            };
            motherRegion.dominantTribes = new List<Tribe>
            {
                Tribe.Bird, Tribe.Canine, Tribe.Hooved, Tribe.Reptile, Tribe.Insect
            };
            motherRegion.bosses = new List<Opponent.Type>
            {
                Opponent.Type.ProspectorBoss
            };
            motherRegion.bossPrepCondition = null;
            motherRegion.bossPrepEncounter = null;
            // Most fields below assign references straight from the first two vanilla regions, so
            // they are shared with those regions. fillerScenery alone is copied into a new list,
            // so changing it here leaves the second region's list untouched.
            motherRegion.consumableItems = firstRegion.consumableItems;
            motherRegion.dustParticlesDisabled = false;
            motherRegion.mapParticlesPrefabs = secondRegion.mapParticlesPrefabs;
            motherRegion.encounters = null;
            motherRegion.fillerScenery = new List<FillerSceneryEntry>(secondRegion.fillerScenery);
            motherRegion.scarceScenery = firstRegion.scarceScenery;
            motherRegion.predefinedScenery = secondRegion.predefinedScenery;
            motherRegion.fogAlpha = 0f;
            motherRegion.fogEnabled = false;
            motherRegion.fogProfile = firstRegion.fogProfile;
            motherRegion.likelyCards = firstRegion.likelyCards;
            motherRegion.mapAlbedo = secondRegion.mapAlbedo;
            motherRegion.mapEmission = secondRegion.mapEmission;
            motherRegion.mapEmissionColor = secondRegion.mapEmissionColor;
            motherRegion.silenceCabinAmbience = false;
            motherRegion.terrainCards = firstRegion.terrainCards;
            // Three fixed rows: a single starting node; four choice nodes for card merge,
            // consumables, pelt trade and totem building; and the boss node. The y values rise
            // from row to row.
            motherRegion.predefinedNodes = new PredefinedNodes
            {
                nodeRows = new List<List<NodeData>>
                {
                    new List<NodeData>
                    {
                        new NodeData
                        {
                            position = new Vector2(0.5f, 0.42f)
                        }
                    },
                    new List<NodeData>
                    {
                        new CardMergeNodeData
                        {
                            position = new Vector2(0.315f, 0.65f)
                        },
                        new GainConsumablesNodeData
                        {
                            position = new Vector2(0.435f, 0.64f)
                        },
                        new TradePeltsNodeData
                        {
                            position = new Vector2(0.565f, 0.66f)
                        },
                        new BuildTotemNodeData
                        {
                            position = new Vector2(0.685f, 0.64f)
                        }
                    },
                    new List<NodeData>
                    {
                        new BossBattleNodeData
                        {
                            // Matches the single entry in bosses above; difficulty 20 is handed to
                            // the boss node as is.
                            bossType = Opponent.Type.ProspectorBoss,
                            difficulty = 20,
                            position = new Vector2(0.5f, 0.86f)
                        }
                    }
                },
                name = $"PredefinedNodes_{PluginGuid}.{name}"
            };
            // For the name Moon this yields Talbelia.Inscryption.FiendscryptionReheated.Moon, and
            // the node set gets PredefinedNodes_ in front of the same string.
            motherRegion.name = $"{PluginGuid}.{name}";
            // Only at this point is the static field set; ReplaceRegion returns whatever it holds.
            MotherRegion = motherRegion;
        }

        #endregion

        #region SigilCreation
        public void CreateSigilShittySacrifice()
        {
            // Registers the sigil with its behaviour type and icon and lists it in the Part 1 and
            // Part 3 rulebooks. The returned id is stored in GiveShittySacrifice.ability, which
            // the behaviour's Ability property returns.
            AbilityInfo ability = AbilityManager.New(PluginGuid,
                "Shitty Sacrifice",
                "Whenever a creature from the Poop Tribe is sacrificed, [creature] gains 1 Power and 1 Health.",
                typeof(GiveShittySacrifice),
                Tools.LoadTexture("FF_Shitty_Sacrifice")).AddMetaCategories(AbilityMetaCategory.Part1Rulebook, AbilityMetaCategory.Part3Rulebook);
            ability.powerLevel = 3;
            ability.pixelIcon = Tools.LoadSprite("FF_Shitty_Sacrifice_A2");
            GiveShittySacrifice.ability = ability.ability;
        }

        public void CreateSigilEternal()
        {
            // Also marked Part1Modular. Storing the id in GiveEternal.ability is what lets
            // TakeDamagePatch recognise cards that carry this sigil.
            AbilityInfo ability = AbilityManager.New(PluginGuid,
                "Eternal",
                "When taking damage, [creature] has a 1 in 4 chance to avoid that damage.",
                typeof(GiveEternal),
                Tools.LoadTexture("FF_Eternal")).AddMetaCategories(AbilityMetaCategory.Part1Rulebook, AbilityMetaCategory.Part3Rulebook, AbilityMetaCategory.Part1Modular);
            ability.powerLevel = 4;
            ability.pixelIcon = Tools.LoadSprite("FF_Eternal_A2");
            GiveEternal.ability = ability.ability;
        }
        #endregion

        #region custom scripts
        /// <summary>
        /// Each call registers a tribe under this plugin's GUID with an icon and a card back
        /// texture, then stores the returned Tribe value in the matching static field.
        /// </summary>
        public static void addTribes()
        {
            CadaverTribe = TribeManager.Add(PluginGuid, "CadaverTribe", Tools.LoadTexture("FF_Tribe_Cadaver"), true, Tools.LoadTexture("CardbackCadaver"));
            DemonTribe = TribeManager.Add(PluginGuid, "DemonTribe", Tools.LoadTexture("FF_Tribe_Demon"), true, Tools.LoadTexture("CardbackDemon"));
            FetusTribe = TribeManager.Add(PluginGuid, "FetusTribe", Tools.LoadTexture("FF_Tribe_Fetus"), true, Tools.LoadTexture("CardbackFetus"));
            GhostTribe = TribeManager.Add(PluginGuid, "GhostTribe", Tools.LoadTexture("FF_Tribe_Ghost"), true, Tools.LoadTexture("CardbackGhost"));
            HumanoidTribe = TribeManager.Add(PluginGuid, "HumanoidTribe", Tools.LoadTexture("FF_Tribe_Humanoid"), true, Tools.LoadTexture("CardbackHumanoid"));
            MaggotTribe = TribeManager.Add(PluginGuid, "MaggotTribe", Tools.LoadTexture("FF_Tribe_Maggot"), true, Tools.LoadTexture("CardbackMaggot"));
            MeatTribe = TribeManager.Add(PluginGuid, "MeatTribe", Tools.LoadTexture("FF_Tribe_Meat"), true, Tools.LoadTexture("CardbackMeat"));
            OrganTribe = TribeManager.Add(PluginGuid, "OrganTribe", Tools.LoadTexture("FF_Tribe_Organ"), true, Tools.LoadTexture("CardbackOrgan"));
            PoopTribe = TribeManager.Add(PluginGuid, "PoopTribe", Tools.LoadTexture("FF_Tribe_Poop"), true, Tools.LoadTexture("CardbackPoop"));
            SkeletonTribe = TribeManager.Add(PluginGuid, "SkeletonTribe", Tools.LoadTexture("FF_Tribe_Skeleton"), true, Tools.LoadTexture("CardbackSkeleton"));
            WormTribe = TribeManager.Add(PluginGuid, "WormTribe", Tools.LoadTexture("FF_Tribe_Worm"), true, Tools.LoadTexture("CardbackWorm"));

        }

        /// <summary>
        /// The card bearing this sigil gains power and health when another PoopTribe card dies
        /// outside combat.
        /// </summary>
        public class GiveShittySacrifice : AbilityBehaviour
        {
            public static Ability ability;
            public override Ability Ability
            {
                get
                {
                    return ability;
                }
            }

            public override bool RespondsToOtherCardDie(PlayableCard card, CardSlot deathSlot, bool fromCombat, PlayableCard killer)
            {
                // Rejects combat deaths, null cards, cards outside PoopTribe, the bearer itself,
                // and any case where the bearer is off the board. Since only fromCombat is
                // checked, any non-combat death of a PoopTribe card qualifies, not just a
                // sacrifice.
                return !fromCombat && card != null && card.IsOfTribe(PoopTribe) && card != Card && Card.OnBoard;
            }

            public override IEnumerator OnOtherCardDie(PlayableCard card, CardSlot deathSlot, bool fromCombat, PlayableCard killer)
            {

                yield return PreSuccessfulTriggerSequence();
                Card.Anim.StrongNegationEffect();
                // Adds 1 attack and 1 health as a temporary mod. Each qualifying death adds
                // another one, so two such deaths give +2/+2.
                Card.AddTemporaryMod(new CardModificationInfo(1, 1));
                yield return LearnAbility(0f);

                yield break;
            }
        }

        /// <summary>
        /// Holds only the ability id; the damage avoidance is done in TakeDamagePatch, not in a
        /// trigger override here.
        /// </summary>
        public class GiveEternal : AbilityBehaviour
        {
            public static Ability ability;
            public override Ability Ability
            {
                get
                {
                    return ability;
                }
            }
        }

        /// <summary>
        /// Because damage is a ref parameter, setting it to 0 makes the original TakeDamage run
        /// with no damage.
        /// </summary>
        [HarmonyPatch(typeof(PlayableCard), "TakeDamage")]
        public class TakeDamagePatch
        {
            [HarmonyPrefix]
            public static void Prefix(PlayableCard __instance, ref int damage, ref PlayableCard attacker)
            {
                // Unity's bool conversion treats a destroyed object as false as well as a null
                // one.
                if (__instance)
                {
                    if (__instance.HasAbility(GiveEternal.ability))
                    {
                        // Zero or negative damage is left alone and no roll is made for it.
                        if (damage > 0)
                        {
                            // Random.value lies in [0, 1], so a value below 0.25 gives the 1 in 4
                            // chance. For example, a roll of 0.2 cancels a 3-damage hit, while a
                            // roll of 0.7 lets it through.
                            if (UnityEngine.Random.value < 0.25f)
                            {
                                damage = 0;
                            }
                        }
                    }
                }
            }
        }

        #endregion custom scripts

        /// <summary>
        /// Instance field initializers run when the plugin component is constructed, before Awake,
        /// so these ids exist by the time AddGolem, AddSlippy and AddFiend use them.
        /// </summary>
        private SpecialTriggeredAbility GolemTalking = SpecialTriggeredAbilityManager.Add(PluginGuid, "GolemTalking", typeof(GolemTalking)).Id;
        private SpecialTriggeredAbility SlippyTalking = SpecialTriggeredAbilityManager.Add(PluginGuid, "SlippyTalking", typeof(SlippyTalking)).Id;
        private SpecialTriggeredAbility FiendTalking = SpecialTriggeredAbilityManager.Add(PluginGuid, "FiendTalking", typeof(FiendTalking)).Id;
    }

    [HarmonyPatch]
    public class Patches
    {
        /// <summary>
        /// Patch to add custom sound effects
        /// </summary>
        /// <param name="__instance"></param>
        /// <param name="soundId"></param>
        [HarmonyPatch(typeof(AudioController), "GetAudioClip")]
        [HarmonyPrefix]
        public static void AddAudios(AudioController __instance, string soundId)
        {
            // Runs before every GetAudioClip lookup. The Contains filter keeps repeated calls from
            // adding the same clip twice, so clips added to addedSfx later still appear on the
            // next lookup.
            __instance.SFX.AddRange(Plugin.addedSfx.Where(x => !__instance.SFX.Contains(x)));
        }

        /// <summary>
        /// Patch to add custom music loops
        /// </summary>
        /// <param name="__instance"></param>
        /// <param name="loopId"></param>
        [HarmonyPatch(typeof(AudioController), "GetLoopClip")]
        [HarmonyPrefix]
        public static void AddLoops(AudioController __instance, string loopId)
        {
            // Same pattern for loops, run before every GetLoopClip lookup.
            __instance.Loops.AddRange(Plugin.addedLoops.Where(x => !__instance.Loops.Contains(x)));
        }

        [HarmonyPatch(typeof(RunState), "CurrentMapRegion", MethodType.Getter)]
        [HarmonyPostfix]
        public static void ReplaceRegion(ref RegionData __result)
        {
            // The swap applies only to the last region tier while the challenge is active.
            if (AscensionSaveData.Data.ChallengeIsActive(Plugin.MotherChallenge) && RunState.Run.regionTier == RegionProgression.Instance.regions.Count - 1)
            {
                // With four regions, Count - 1 is 3, so only tier 3 returns MotherRegion; earlier
                // tiers, and runs without the challenge, keep the game's own result.
                __result = Plugin.MotherRegion;
            }
        }
    }

    [HarmonyPatch]
    static class TalkingCardVoice
    {
        /// <summary>
        /// Holds clips registered through RegisterVoice; AddVoiceIds pushes them into the
        /// controller's SFX list.
        /// </summary>
        private static readonly List<AudioClip> _voices = new List<AudioClip>();
        public static void RegisterVoice(string filename)
        {
            AudioClip voice = SoundManager.LoadAudioClip(filename);
            // Names the clip after its filename, so that filename is the name it carries into the
            // SFX list.
            voice.name = filename;
            _voices.Add(voice);
        }

        /// <summary>
        /// Patches the same GetAudioClip method as Patches.AddAudios. The three-underscore
        /// parameter is Harmony's injection of the controller's SFX field, and the Contains check
        /// avoids adding duplicates across calls.
        /// </summary>
        [HarmonyPatch(typeof(AudioController), "GetAudioClip")]
        [HarmonyPrefix]
        private static void AddVoiceIds(ref List<AudioClip> ___SFX)
        {
            foreach (var v in _voices)
                if (!___SFX.Contains(v))
                    ___SFX.Add(v);
        }
    }
}
