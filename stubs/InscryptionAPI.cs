// Stand-in for the API mod (namespace InscryptionAPI): a small working replacement, written from
// the plug-in's calls. It registers what the plug-in adds and keeps it in lists that the stand-in
// game and the tests read back. Only the members that the plug-in calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using DiskCardGame;
using InscryptionAPI.Guid;
using InscryptionAPI.Helpers;
using UnityEngine;

namespace InscryptionAPI.Guid
{
    public static class GuidManager
    {
        private static readonly Dictionary<Type, Dictionary<string, int>> assignedValues = new Dictionary<Type, Dictionary<string, int>>();

        /// <summary>
        /// The same value for the same guid and name every time. New values are numbered on from
        /// the highest of the game's own values of that enum.
        /// </summary>
        public static T GetEnumValue<T>(string guid, string value) where T : unmanaged, Enum
        {
            if (!assignedValues.TryGetValue(typeof(T), out Dictionary<string, int> ofType))
            {
                ofType = assignedValues[typeof(T)] = new Dictionary<string, int>();
            }
            string key = guid + "_" + value;
            if (!ofType.TryGetValue(key, out int number))
            {
                number = ofType[key] = Enum.GetValues<T>().Select(gameValue => Convert.ToInt32(gameValue)).Max() + 1 + ofType.Count;
            }
            return (T)Enum.ToObject(typeof(T), number);
        }
    }
}

namespace InscryptionAPI.Card
{
    public static class CardManager
    {
        private static readonly List<CardInfo> cards = new List<CardInfo>();

        public static List<CardInfo> AllCardsCopy => new List<CardInfo>(cards);

        public static CardInfo New(string modPrefix, string name, string displayName, int attack, int health, string description)
        {
            return new CardInfo
            {
                name = $"{modPrefix}_{name}",
                displayedName = displayName,
                baseAttack = attack,
                baseHealth = health,
                description = description
            };
        }

        /// <summary>
        /// Keeps the instance itself, so changes made to it after this call are seen by the game.
        /// </summary>
        public static void Add(string modPrefix, CardInfo card)
        {
            // The mod prefix is not used here, unlike the API, which records it on the card as the
            // mod's.
            if (!cards.Contains(card))
            {
                cards.Add(card);
            }
        }
    }

    public static class CardExtensions
    {
        private static readonly Dictionary<CardInfo, Dictionary<string, string>> extendedProperties = new Dictionary<CardInfo, Dictionary<string, string>>();

        public static CardInfo SetCost(this CardInfo info, int bloodCost, int bonesCost, int energyCost)
        {
            info.cost = bloodCost;
            info.bonesCost = bonesCost;
            info.energyCost = energyCost;
            return info;
        }

        public static CardInfo AddAbilities(this CardInfo info, params Ability[] abilities)
        {
            info.abilities.AddRange(abilities);
            return info;
        }

        public static CardInfo AddSpecialAbilities(this CardInfo info, params SpecialTriggeredAbility[] abilities)
        {
            info.specialAbilities.AddRange(abilities);
            return info;
        }

        public static CardInfo AddMetaCategories(this CardInfo info, params CardMetaCategory[] categories)
        {
            info.metaCategories.AddRange(categories);
            return info;
        }

        public static CardInfo AddTraits(this CardInfo info, params Trait[] traits)
        {
            info.traits.AddRange(traits);
            return info;
        }

        public static CardInfo AddTribes(this CardInfo info, params Tribe[] tribes)
        {
            info.tribes.AddRange(tribes);
            return info;
        }

        public static CardInfo AddAppearances(this CardInfo info, params CardAppearanceBehaviour.Appearance[] appearances)
        {
            info.appearanceBehaviour.AddRange(appearances);
            return info;
        }

        public static CardInfo SetPortrait(this CardInfo info, Texture2D portrait)
        {
            info.portraitTex = TextureHelper.ConvertTexture(portrait);
            return info;
        }

        public static CardInfo SetEmissivePortrait(this CardInfo info, Texture2D portrait)
        {
            info.emissivePortraitTex = TextureHelper.ConvertTexture(portrait);
            return info;
        }

        public static CardInfo SetExtendedProperty(this CardInfo info, string propertyName, object value)
        {
            if (!extendedProperties.TryGetValue(info, out Dictionary<string, string> properties))
            {
                properties = extendedProperties[info] = new Dictionary<string, string>();
            }
            properties[propertyName] = value?.ToString();
            return info;
        }

        /// <summary>
        /// The value set under that name, or null.
        /// </summary>
        public static string GetExtendedProperty(this CardInfo info, string propertyName)
        {
            return extendedProperties.TryGetValue(info, out Dictionary<string, string> properties) && properties.TryGetValue(propertyName, out string value) ? value : null;
        }
    }

    public static class AbilityManager
    {
        public class FullAbility
        {
            public AbilityInfo Info;
            public Type AbilityBehavior;
            public Texture2D Texture;
        }

        public static readonly List<FullAbility> NewAbilities = new List<FullAbility>();

        public static AbilityInfo New(string guid, string rulebookName, string rulebookDescription, Type behavior, Texture2D tex)
        {
            AbilityInfo info = new AbilityInfo
            {
                ability = GuidManager.GetEnumValue<Ability>(guid, rulebookName),
                rulebookName = rulebookName,
                rulebookDescription = rulebookDescription
            };
            NewAbilities.Add(new FullAbility { Info = info, AbilityBehavior = behavior, Texture = tex });
            return info;
        }
    }

    public static class AbilityExtensions
    {
        public static AbilityInfo AddMetaCategories(this AbilityInfo info, params AbilityMetaCategory[] categories)
        {
            info.metaCategories.AddRange(categories);
            return info;
        }
    }

    public static class TribeManager
    {
        public class TribeInfo
        {
            public string guid;
            public string name;
            public Tribe tribe;
            public Sprite icon;
            public bool tribeChoice;
            public Texture2D cardback;
        }

        public static readonly List<TribeInfo> NewTribes = new List<TribeInfo>();

        public static Tribe Add(string guid, string name, Texture2D tribeIcon, bool appearInTribeChoices, Texture2D choiceCardbackTexture)
        {
            Tribe tribe = GuidManager.GetEnumValue<Tribe>(guid, name);
            NewTribes.Add(new TribeInfo
            {
                guid = guid,
                name = name,
                tribe = tribe,
                icon = TextureHelper.ConvertTexture(tribeIcon),
                tribeChoice = appearInTribeChoices,
                cardback = choiceCardbackTexture
            });
            return tribe;
        }
    }

    public static class SpecialTriggeredAbilityManager
    {
        public class FullSpecialTriggeredAbility
        {
            public SpecialTriggeredAbility Id;
            public Type AbilityBehaviour;
        }

        public static readonly List<FullSpecialTriggeredAbility> NewSpecialTriggers = new List<FullSpecialTriggeredAbility>();

        public static FullSpecialTriggeredAbility Add(string guid, string abilityName, Type behavior)
        {
            FullSpecialTriggeredAbility ability = new FullSpecialTriggeredAbility
            {
                Id = GuidManager.GetEnumValue<SpecialTriggeredAbility>(guid, abilityName),
                AbilityBehaviour = behavior
            };
            NewSpecialTriggers.Add(ability);
            return ability;
        }
    }
}

namespace InscryptionAPI.Pelts
{
    public static class PeltManager
    {
        public class PeltData
        {
            public string pluginGuid;
            public string peltCardName;
            public int baseBuyPrice;
            public int extraAbilitiesToAdd;
            public int choicesOfferedByTrader;
            public Func<List<CardInfo>> CardChoices;
            public bool isSoldByTrapper = true;
        }

        public static readonly List<PeltData> AllNewPelts = new List<PeltData>();

        public static PeltData New(string pluginGuid, CardInfo peltCardInfo, int baseBuyPrice, int extraAbilitiesToAdd, int choicesOfferedByTrader, Func<List<CardInfo>> getCardChoices)
        {
            PeltData pelt = new PeltData
            {
                pluginGuid = pluginGuid,
                peltCardName = peltCardInfo.name,
                baseBuyPrice = baseBuyPrice,
                extraAbilitiesToAdd = extraAbilitiesToAdd,
                choicesOfferedByTrader = choicesOfferedByTrader,
                CardChoices = getCardChoices
            };
            AllNewPelts.Add(pelt);
            return pelt;
        }
    }
}

namespace InscryptionAPI.Ascension
{
    public static class ChallengeManager
    {
        public class FullChallenge
        {
            public AscensionChallengeInfo Challenge;
        }

        public static readonly List<FullChallenge> NewInfos = new List<FullChallenge>();

        public static FullChallenge Add(string pluginGuid, string title, string description, int pointValue, Texture2D iconTexture, Texture2D activatedTexture)
        {
            FullChallenge challenge = new FullChallenge
            {
                Challenge = new AscensionChallengeInfo
                {
                    challengeType = GuidManager.GetEnumValue<AscensionChallenge>(pluginGuid, title),
                    title = title,
                    description = description,
                    pointValue = pointValue,
                    iconSprite = TextureHelper.ConvertTexture(iconTexture),
                    activatedSprite = TextureHelper.ConvertTexture(activatedTexture)
                }
            };
            NewInfos.Add(challenge);
            return challenge;
        }
    }
}

namespace InscryptionAPI.Helpers
{
    public static class TextureHelper
    {
        /// <summary>
        /// Loads the resource of the target assembly whose name ends in "." and the file name.
        /// The texture is named after the file, without its extension.
        /// </summary>
        public static Texture2D GetImageAsTexture(string pathCouldBeAsmResource, Assembly target)
        {
            // Only manifest resources are searched, and a missing one throws. A path to an image
            // file on disk, which the API also accepts, is not read here.
            string resourceName = target.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith("." + pathCouldBeAsmResource))
                ?? throw new FileNotFoundException($"No resource of {target.GetName().Name} is named {pathCouldBeAsmResource}");
            using (Stream stream = target.GetManifestResourceStream(resourceName))
            using (MemoryStream bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                Texture2D texture = new Texture2D(2, 2)
                {
                    name = Path.GetFileNameWithoutExtension(pathCouldBeAsmResource),
                    filterMode = FilterMode.Point
                };
                ImageConversion.LoadImage(texture, bytes.ToArray());
                return texture;
            }
        }

        /// <summary>
        /// A sprite over the whole texture, pivoted at its centre unless a pivot is given.
        /// </summary>
        public static Sprite ConvertTexture(Texture2D texture, Vector2? pivot = null)
        {
            return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), pivot ?? new Vector2(0.5f, 0.5f), 100f);
        }
    }
}

namespace InscryptionAPI.Sound
{
    public static class SoundManager
    {
        /// <summary>
        /// The clip of the file of that name under the plug-in folder, or null, with an error
        /// line, when there is none.
        /// </summary>
        public static AudioClip LoadAudioClip(string filename)
        {
            string path = Directory.EnumerateFiles(Paths.PluginPath, filename, SearchOption.AllDirectories).FirstOrDefault();
            if (path == null)
            {
                Console.Error.WriteLine($"[Error  :InscryptionAPI] Could not find the audio file {filename} under {Paths.PluginPath}");
                return null;
            }
            // The clip carries only the file's name and no sound data. The API decodes the audio
            // file into a playable clip.
            return new AudioClip { name = Path.GetFileNameWithoutExtension(path) };
        }
    }
}

namespace InscryptionAPI.Dialogue
{
    public struct CustomLine
    {
        public string text;
        public DialogueEvent.Speaker speaker;

        public static implicit operator CustomLine(string text)
        {
            return new CustomLine { text = text };
        }

        /// <summary>
        /// The line's speaker is given by its index in the event's speaker list.
        /// </summary>
        public DialogueEvent.Line ToLine(List<DialogueEvent.Speaker> speakers)
        {
            return new DialogueEvent.Line { text = text, speakerIndex = speakers.IndexOf(speaker) };
        }
    }
}
