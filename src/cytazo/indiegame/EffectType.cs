/*
 * Declares an empty EffectType class with no members.
 */
namespace cytazo.indiegame
{
    public class EffectType
    {
    }
}
