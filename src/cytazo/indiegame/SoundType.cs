/*
 * Builds audio asset paths from a prefix, an optional gender folder and a name. GetMusic uses the
 * "music/" prefix and GetEffect uses "effect/". Known type strings map to fixed file names, and
 * any other string is used as the file name unchanged. A Male gender adds "man/", any other
 * non-None gender adds "woman/", and None adds nothing.
 */
using UnityEngine;

namespace cytazo.indiegame
{
    public class SoundType
    {
        public class MusicType
        {
            public const string UI = "UI";
            public const string End = "End";
        }

        public class EffectType
        {
            public const string Win = "Win";
            public const string Lose = "Lose";
        }

        /// <summary>
        /// The explicit values are 0, 1 and 2.
        /// </summary>
        public enum SoundGender
        {
            None = 0,

            Male = 1,
            Female = 2,
        }

        public SoundType()
        {

        }

        private static string GetRandom(params string[] names)
        {
            // Picks uniformly, since the upper bound is excluded. An empty array throws on the
            // index.
            return names[Random.Range(0, names.Length)];
        }

        public static string GetMusic(string type, SoundGender gender = SoundGender.None)
        {
            string name = string.Empty;
            string musicPath = "music/";

            // GetMusic("UI", SoundGender.Male) gives "music/man/closer_ui", and GetMusic("Battle")
            // gives "music/Battle".
            string genderPath = gender == SoundGender.None ? string.Empty : gender == SoundGender.Male ? "man/" : "woman/";

            switch (type)
            {
                case MusicType.UI:
                    name = "closer_ui";
                    break;
                case MusicType.End:
                    name = "Little Northern Europe";
                    break;
                default:
                    name = type.ToString();
                    break;
            }

            return musicPath + genderPath + name;
        }

        public static string GetEffect(string type, SoundGender gender = SoundGender.None)
        {
            string name = string.Empty;
            string effectPath = "effect/";

            string genderPath = gender == SoundGender.None ? string.Empty : gender == SoundGender.Male ? "man/" : "woman/";

            switch (type)
            {
                case EffectType.Win:
                    name = "troll_hitwall2_v2";
                    break;
                case EffectType.Lose:
                    name = "troll_hitwall2_v2";
                    break;
                // GetEffect("Step", SoundGender.Female) gives "effect/woman/Step". A null type
                // reaches this branch and throws on ToString.
                default:
                    name = type.ToString();
                    break;         
            }

            return effectPath + genderPath + name;
        }
    }
}
