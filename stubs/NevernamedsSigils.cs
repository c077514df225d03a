// Stand-in for the sigils mod (NevernamedsSigils): a plain stand-in that lets the plug-in's code
// run outside the game. It gives each sigil that the plug-in names its ability value, and nothing
// of the sigils' behaviour.
using DiskCardGame;
using InscryptionAPI.Guid;

namespace NevernamedsSigils
{
    public class Landscaper
    {
        public static Ability ability = GuidManager.GetEnumValue<Ability>("nevernamed.inscryption.sigils", "Landscaper");
    }

    public class RockEater
    {
        public static Ability ability = GuidManager.GetEnumValue<Ability>("nevernamed.inscryption.sigils", "Rock Eater");
    }

    public class Erratic
    {
        public static Ability ability = GuidManager.GetEnumValue<Ability>("nevernamed.inscryption.sigils", "Erratic");
    }

    public class Doomed
    {
        public static Ability ability = GuidManager.GetEnumValue<Ability>("nevernamed.inscryption.sigils", "Doomed");
    }

    public class Legion
    {
        public static Ability ability = GuidManager.GetEnumValue<Ability>("nevernamed.inscryption.sigils", "Legion");
    }
}
