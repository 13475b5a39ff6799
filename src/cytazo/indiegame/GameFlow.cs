/*
 * Top-level state machine component of the game. Awake publishes the static Instance, sets 60 fps
 * and disables screen sleep, sets the shared namespace and editor asset path, loads save data,
 * takes the "_MainLight" child as the global light, and enters BOOT. SetUpFSM registers the DUMMY,
 * BOOT, START and GAMING states. Save data is written when the app quits and when it is paused.
 */
using UnityEngine;

namespace cytazo.indiegame
{
    public class GameFlow : FSMOwner<GameFlow>
    {
        static public GameFlow Instance;

        public LanguageType useLanguage;

        public GameObject ShadowGround;

        public bool ShowJoyStick = true;

        /// <summary>
        /// States as the windows name them: Start is the start menu, FirstLoadMap a level.
        /// </summary>
        public class GameProccess
        {
            public const int Start = (int)ECODE.START;
            public const int FirstLoadMap = (int)ECODE.GAMING;
        }

        public override void Awake()
        {
            Instance = this;

            base.Awake();
            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;


            GlobalDefine_C.NameSpace = "cytazo.indiegame.";
            GlobalDefine_C.EditorAssetPath = "Assets/GameKit/IndieGame";

            AssetPoolingBase<AudioAssetManager>.Instance.defaultVolume = 1f;

            SaveDataHelper.Load();

            // Throws if no child named "_MainLight" exists.
            RuntimeGlobalValue_C.GlbDirLit = transform.Find("_MainLight").GetComponent<Light>();
            // Near-zero shadow strength. LightTools.SetLightEffect raises it to 1 on chapter 4
            // levels other than the first.
            RuntimeGlobalValue_C.GlbDirLit.shadowStrength = 0.001f;

            SwicthTo((int)ECODE.BOOT);
        }

        public   void OnApplicationQuit()
        {
            SaveDataHelper.Save();
        }

        private void OnApplicationPause(bool isPause)
        {
            if (isPause)
            {
                SaveDataHelper.Save();
            }
        }

        public override void Update()
        {
            base.Update();

            if (Input.GetKeyDown(KeyCode.Escape)) return;
        }

        protected override void SetUpFSM()
        {
            base.SetUpFSM();

            FSM.AddState((int)ECODE.DUMMY, new G_DummyState());
            FSM.AddState((int)ECODE.BOOT, new G_BootState());
            FSM.AddState((int)ECODE.START, new G_StartState());
            FSM.AddState((int)ECODE.GAMING, new G_GamingState());
        }

    }
}
