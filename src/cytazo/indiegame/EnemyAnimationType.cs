/*
 * Maps enemy actions to animation name strings. The values, not the field names, are the strings
 * in use; for example walk is "Go" and eat is "Attack02". The _aoe group covers the ready, attack,
 * hold and tired stages.
 */
namespace cytazo.indiegame
{
    public class EnemyAnimationType
    {
        public const string stand = "Standby";
        public const string run = "Run";
        public const string walk = "Go";
        public const string attack = "Attack01";
        public const string attackBack = "Attack03";
        public const string eat = "Attack02";

        public const string attackReady_aoe = "FW_Action01";
        public const string attackReadyKeep_aoe = "FW_Action02";
        public const string attack_aoe = "FW_Action03";
        public const string attackKeep_aoe = "FW_Action04";
        public const string attackTired_aoe = "FW_ActionEase";
    }
}
