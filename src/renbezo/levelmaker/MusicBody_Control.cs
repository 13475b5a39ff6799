/*
 * Turns a music item into a noise source: any collider entering its trigger plays a sound chosen
 * by the item's type and opens every active EyeClosed item strictly within effectRange. It then
 * plays the child animation "Take 001". Begin reads the range and the visibility from the item's
 * data.
 */
using System.Collections.Generic;
using System.Globalization;
using cytazo.indiegame;
using UnityEngine;

namespace renbezo.levelmaker
{
    public class MusicBody_Control : SIIControlBase
    {
        public float effectRange;

        public bool isVisible = true;

        /// <summary>
        /// Two clips per instrument; PlaySound plays element 0 after Helper.RandomList is applied
        /// to the list.
        /// </summary>
        private readonly List<string> drumList = new List<string>()
        {
            "Drum-1",
            "Drum-2",
        };

        private readonly List<string> hornList = new List<string>()
        {
            "Horn-1",
            "Horn-2",
        };

        private readonly List<string> triangleList = new List<string>()
        {
            "Triangle-1",
            "Triangle-2",
        };

        private readonly List<string> waterList = new List<string>()
        {
            "Water-1",
            "Water-2",
        };



        public override void Begin(ScenceInteractItem item)
        {
            base.Begin(item);
            // If simpleData does not parse, TryParse leaves effectRange at 0, and since no
            // distance is below 0, no eye opens.
            float.TryParse(item.InnerData.simpleData, NumberStyles.Float, CultureInfo.InvariantCulture, out effectRange);
            // Only "0" hides the first child; any other value, including an empty one, shows it.
            isVisible = ownerSII.InnerData.simpleData2 == "0" ? false : true;

            if (!isVisible)
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(true);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            PlaySound();
        }

        private void PlaySound()
        {
            string soundName = string.Empty;

            // The item's type, not the subclass, picks the list. Any other type leaves soundName
            // empty, which is still passed to Play.
            switch (ownerSII.InnerData.type)
            {
                case InteractItemType.MusicBody_Gu:
                    // Helper.RandomList receives the whole seconds since startup as its second
                    // argument.
                    Helper.RandomList(drumList, (int)Time.realtimeSinceStartup);
                    soundName = drumList[0];
                    break;
                case InteractItemType.MusicBody_SanJiaoTie:
                    Helper.RandomList(triangleList, (int)Time.realtimeSinceStartup);
                    soundName = triangleList[0];
                    break;
                case InteractItemType.MusicBody_ShuiQin:
                    Helper.RandomList(waterList, (int)Time.realtimeSinceStartup);
                    soundName = waterList[0];
                    break;
                case InteractItemType.MusicBody_YuanHao:
                    Helper.RandomList(hornList, (int)Time.realtimeSinceStartup);
                    soundName = hornList[0];
                    break;
                default:
                    break;
            }
            AssetPoolingBase<AudioAssetManager>.Instance.Play(SoundType.GetEffect(soundName), false);

            List<ScenceInteractItem> list = MBSingleton<ScenceInteractObjectManager>.Instance.GetItemsByType(
                   InteractItemType.EyeClosed
               );

            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].gameObject.activeInHierarchy)
                {
                    continue;
                }
                float distance = Vector3.Distance(list[i].transform.position, transform.position);
                // The comparison is strict, so an eye exactly effectRange away stays closed. Each
                // EyeClosed item must carry an EyeClosed_Control.
                if (distance < effectRange)
                {
                    list[i].GetComponent<EyeClosed_Control>().Open();
                }
            }

            GetComponentInChildren<Animation>().Play("Take 001");
        }
    }
}
