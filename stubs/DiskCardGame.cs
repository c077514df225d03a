// Stand-in for the card game itself (namespace DiskCardGame): a plain stand-in that lets the
// plug-in's code run outside the game. It holds only the types and members that the plug-in calls,
// plus the fields that a test reads back.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InscryptionAPI.Card;
using UnityEngine;

namespace DiskCardGame
{
    public enum Ability
    {
        SkeletonStrafe,
        Quills,
        Sniper,
        SplitStrike
    }

    public enum Trait
    {
        Terrain,
        Pelt
    }

    public enum Tribe
    {
        Bird,
        Canine,
        Hooved,
        Reptile,
        Insect
    }

    public enum CardMetaCategory
    {
        TraderOffer,
        GBCPack
    }

    public enum CardTemple
    {
        Nature
    }

    public enum AbilityMetaCategory
    {
        Part1Rulebook,
        Part3Rulebook,
        Part1Modular
    }

    public enum SpecialTriggeredAbility
    {
        None
    }

    public enum AscensionChallenge
    {
        None
    }

    public enum Emotion
    {
        Neutral
    }

    public class Opponent
    {
        public enum Type
        {
            LeshyBoss,
            ProspectorBoss
        }
    }

    public class CardAppearanceBehaviour
    {
        public enum Appearance
        {
            TerrainLayout,
            AnimatedPortrait,
            HologramPortrait
        }
    }

    public class CardInfo : ScriptableObject
    {
        public string displayedName;
        public string description;
        public int baseAttack;
        public int baseHealth;
        public int cost;
        public int bonesCost;
        public int energyCost;
        public List<Ability> abilities = new List<Ability>();
        public List<SpecialTriggeredAbility> specialAbilities = new List<SpecialTriggeredAbility>();
        public List<CardMetaCategory> metaCategories = new List<CardMetaCategory>();
        public List<Trait> traits = new List<Trait>();
        public List<Tribe> tribes = new List<Tribe>();
        public List<CardAppearanceBehaviour.Appearance> appearanceBehaviour = new List<CardAppearanceBehaviour.Appearance>();
        public CardTemple temple;
        public bool onePerDeck;
        public Sprite portraitTex;
        public Sprite emissivePortraitTex;
        public GameObject animatedPortrait;
    }

    public static class CardLoader
    {
        /// <summary>
        /// The card of that name among those the API added, or null.
        /// </summary>
        public static CardInfo GetCardByName(string name)
        {
            return CardManager.AllCardsCopy.Find(card => card.name == name);
        }
    }

    public class CardSlot
    {
    }

    public class CardModificationInfo
    {
        public int attackAdjustment;
        public int healthAdjustment;

        public CardModificationInfo(int attackAdjustment, int healthAdjustment)
        {
            this.attackAdjustment = attackAdjustment;
            this.healthAdjustment = healthAdjustment;
        }
    }

    public class CardAnimationController
    {
        public void StrongNegationEffect()
        {
        }
    }

    public class PlayableCard : MonoBehaviour
    {
        private readonly List<CardModificationInfo> temporaryMods = new List<CardModificationInfo>();
        private int damageTaken;

        public CardInfo Info;
        public CardSlot Slot;
        public CardAnimationController Anim = new CardAnimationController();

        public bool OnBoard => Slot != null;

        /// <summary>
        /// Counts only the base value and temporary mods, here and in Health below. The game's card
        /// also adds its permanent mods and the passive buffs it gets from other cards.
        /// </summary>
        public int Attack => Info.baseAttack + temporaryMods.Sum(mod => mod.attackAdjustment);

        public int Health => Info.baseHealth + temporaryMods.Sum(mod => mod.healthAdjustment) - damageTaken;

        public bool HasAbility(Ability ability)
        {
            // Checks only the abilities listed in the card info. The game also counts abilities
            // that the card's mods give it.
            return Info.abilities.Contains(ability);
        }

        public bool IsOfTribe(Tribe tribe)
        {
            return Info.tribes.Contains(tribe);
        }

        public void AddTemporaryMod(CardModificationInfo mod)
        {
            temporaryMods.Add(mod);
        }

        public IEnumerator TakeDamage(int damage, PlayableCard attacker)
        {
            // Only adds to the damage counter. Unlike the game, the card never dies here, however
            // low its health goes, and no death effects or animations run.
            damageTaken += damage;
            yield break;
        }
    }

    public class AbilityInfo : ScriptableObject
    {
        public Ability ability;
        public string rulebookName;
        public string rulebookDescription;
        public int powerLevel;
        public Sprite pixelIcon;
        public List<AbilityMetaCategory> metaCategories = new List<AbilityMetaCategory>();
    }

    public abstract class AbilityBehaviour : MonoBehaviour
    {
        public abstract Ability Ability { get; }

        public PlayableCard Card => GetComponent<PlayableCard>();

        public virtual bool RespondsToOtherCardDie(PlayableCard card, CardSlot deathSlot, bool fromCombat, PlayableCard killer)
        {
            return false;
        }

        public virtual IEnumerator OnOtherCardDie(PlayableCard card, CardSlot deathSlot, bool fromCombat, PlayableCard killer)
        {
            yield break;
        }

        /// <summary>
        /// Both of these sequences yield nothing here. In the game they play the sigil's trigger
        /// animation and mark the sigil as learned.
        /// </summary>
        protected IEnumerator PreSuccessfulTriggerSequence()
        {
            yield break;
        }

        protected IEnumerator LearnAbility(float delay = 0f)
        {
            yield break;
        }
    }

    public abstract class PaperTalkingCard : MonoBehaviour
    {
        public abstract string OnDrawnDialogueId { get; }
        public abstract string OnAttackedDialogueId { get; }
        public abstract string OnSacrificedDialogueId { get; }
        public abstract string OnBecomeSelectableNegativeDialogueId { get; }
        public abstract string OnBecomeSelectablePositiveDialogueId { get; }
        public abstract string OnPlayFromHandDialogueId { get; }
        public abstract string OnDrawnFallbackDialogueId { get; }
        public abstract string OnSelectedForCardRemoveDialogueId { get; }
        public abstract Dictionary<Opponent.Type, string> OnDrawnSpecialOpponentDialogueIds { get; }
        public abstract DialogueEvent.Speaker SpeakerType { get; }
        public abstract string OnSelectedForCardMergeDialogueId { get; }
        public abstract string OnSelectedForDeckTrialDialogueId { get; }

        public virtual IEnumerator OnShownForCardSelect(bool forPositiveEffect)
        {
            yield break;
        }
    }

    public class CharacterFace : MonoBehaviour
    {
        public class EmotionSprites
        {
            public Emotion emotion;
            public Sprite face;
            public Sprite eyesOpen;
            public Sprite eyesClosed;
            public Sprite eyesOpenEmission;
            public Sprite eyesClosedEmission;
            public Sprite mouthOpen;
            public Sprite mouthClosed;
        }

        public Animator anim;
        public CharacterEyes eyes;
        public CharacterMouth mouth;
        public SpriteRenderer face;
        public List<EmotionSprites> emotionSprites;
        public string voiceSoundId;
        public float voiceSoundPitch;
    }

    public class CharacterEyes : MonoBehaviour
    {
        public float blinkRate;
        public SpriteRenderer emissionRenderer;
    }

    public class CharacterMouth : MonoBehaviour
    {
    }

    public class DialogueEvent
    {
        public enum Speaker
        {
            Single,
            Stoat
        }

        public enum MaxRepeatsBehaviour
        {
            RandomDefinedRepeat
        }

        public class Line
        {
            public string text;
            public int speakerIndex;
        }

        public class LineSet
        {
            public List<Line> lines;

            public LineSet(List<Line> lines)
            {
                this.lines = lines;
            }
        }

        public string id;
        public List<Speaker> speakers;
        public LineSet mainLines;
        public List<LineSet> repeatLines;
        public MaxRepeatsBehaviour maxRepeatsBehaviour;
    }

    public class DialogueData
    {
        public List<DialogueEvent> events = new List<DialogueEvent>();
    }

    public static class DialogueDataUtil
    {
        /// <summary>
        /// Starts with no events, unlike the game, whose data holds all of its own dialogue. Here a
        /// lookup finds only events that are added at run time.
        /// </summary>
        public static DialogueData Data = new DialogueData();
    }

    public class AudioController
    {
        public List<AudioClip> SFX = new List<AudioClip>();
        public List<AudioClip> Loops = new List<AudioClip>();

        public AudioClip GetAudioClip(string soundId)
        {
            return SFX.Find(clip => clip.name == soundId);
        }

        public AudioClip GetLoopClip(string loopId)
        {
            return Loops.Find(clip => clip.name == loopId);
        }
    }

    public class RunState
    {
        public static RunState Run = new RunState();

        public int regionTier;

        public static RegionData CurrentMapRegion => RegionProgression.Instance.regions[Run.regionTier];
    }

    public class RegionProgression : ScriptableObject
    {
        public static RegionProgression Instance = new RegionProgression();

        /// <summary>
        /// Each region sets only its name and leaves every other field at its default. The game's
        /// regions carry full scenery, encounter and lighting data.
        /// </summary>
        public List<RegionData> regions = new List<RegionData>
        {
            new RegionData { name = "Woodlands" },
            new RegionData { name = "Wetlands" },
            new RegionData { name = "Alpine" }
        };
    }

    public class FillerSceneryEntry
    {
    }

    /// <summary>
    /// Fields that the plug-in only copies from region to region hold plain objects here.
    /// </summary>
    public class RegionData : ScriptableObject
    {
        public string ambientLoopId;
        public Color boardLightColor;
        public Color cardsLightColor;
        public List<Tribe> dominantTribes = new List<Tribe>();
        public List<Opponent.Type> bosses = new List<Opponent.Type>();
        public object bossPrepCondition;
        public object bossPrepEncounter;
        public List<object> consumableItems = new List<object>();
        public bool dustParticlesDisabled;
        public List<GameObject> mapParticlesPrefabs = new List<GameObject>();
        public List<object> encounters = new List<object>();
        public List<FillerSceneryEntry> fillerScenery = new List<FillerSceneryEntry>();
        public List<object> scarceScenery = new List<object>();
        public object predefinedScenery;
        public float fogAlpha;
        public bool fogEnabled;
        public object fogProfile;
        public List<CardInfo> likelyCards = new List<CardInfo>();
        public Texture2D mapAlbedo;
        public Texture2D mapEmission;
        public Color mapEmissionColor;
        public bool silenceCabinAmbience;
        public List<CardInfo> terrainCards = new List<CardInfo>();
        public PredefinedNodes predefinedNodes;
    }

    public class PredefinedNodes : ScriptableObject
    {
        public List<List<NodeData>> nodeRows;
    }

    public class NodeData
    {
        public Vector2 position;
    }

    public class CardMergeNodeData : NodeData
    {
    }

    public class GainConsumablesNodeData : NodeData
    {
    }

    public class TradePeltsNodeData : NodeData
    {
    }

    public class BuildTotemNodeData : NodeData
    {
    }

    public class BossBattleNodeData : NodeData
    {
        public Opponent.Type bossType;
        public int difficulty;
    }

    public class AscensionChallengeInfo : ScriptableObject
    {
        public AscensionChallenge challengeType;
        public string title;
        public string description;
        public int pointValue;
        public Sprite iconSprite;
        public Sprite activatedSprite;
    }

    public class AscensionSaveData
    {
        public static AscensionSaveData Data = new AscensionSaveData();

        public List<AscensionChallenge> activeChallenges = new List<AscensionChallenge>();

        public bool ChallengeIsActive(AscensionChallenge challenge)
        {
            return activeChallenges.Contains(challenge);
        }
    }
}
