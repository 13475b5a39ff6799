/*
 * A localized message tied to a Transform. The constructor looks up a key's text through
 * UI_Localization and stores it with its target. The constants are "#"-prefixed keys for that
 * lookup.
 */
using UnityEngine;

namespace cytazo.indiegame
{
    public class MessageType
    {
        public const string Point_1 = "#1p";
        public const string Point_2 = "#2p";
        public const string Point_3 = "#3p";

        public const string NoCall = "#NoCall";
        public const string InvalidPattern = "#InvalidPattern";//不成型
        public const string BiggerYou = "#BiggerYou";//出牌需要比较大的牌
        public const string NotFollow = "#Don't";//不要
        public const string Rocket = "#Rocket";//王炸
        public const string Bomb = "#Bomb";//炸弹
        public const string Plane = "#Plane";//飞机
        public const string Straight = "#Straight";//顺子
        public const string TwoPairs = "#TwoPairs";//两对

        public MessageType(string text, Transform target)
        {
            Text = UI_Localization.GetLocalText(text);
            Target = target;
        }

        /// <summary>
        /// The setters are private, so the text and target are fixed once the object is built.
        /// </summary>
        public string Text { private set; get; }
        public Transform Target { private set; get; }
    }
}
