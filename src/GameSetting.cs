/*
 * Holds tunable gameplay values (player, enemy and area-attack enemy speeds, sensing ranges,
 * colors, timings, camera and effect parameters) in one shared instance. Load fills it from a JSON
 * text asset. Fields that the JSON leaves out keep their current values, which are zero until
 * something sets them.
 */
using UnityEngine;
using Newtonsoft.Json;

public class GameSetting : Singleton<GameSetting>
{
	public float testParam;

	public float playerRunSpeed;
	public float playerWalkSpeed;
	public float playerTurnSpeed;
	public float playerTurn2Speed;
	public float playerHurtMoveSpeed;

	public float enemyRunSpeed;
	public float enemyWalkSpeed;
	public float enemyTurnSpeed;
	public float enemyEarRange;
	public float enemyEyeRange;
	public Color32 enemyColor1;
	public Color32 enemyColor2;
	public Color32 enemyColor3;
	public Color32 enemyColor4;
	public float enemyDieTime;

	public float cameraFOV1;
	public float cameraMoveSpeed;

	public float waterSoundRange;

	public float aoeEnemyRunSpeed;
	public float aoeEnemyWalkSpeed;
	public float aoeEnemyTurnSpeed;
	public float aoeEnemyEarRange;
	public float aoeEnemyEyeRange;
	public float aoeEnemyAttackBeforeTime;
	public float aoeEnemyAttackTime;
	public float aoeEnemyAttackAfterTime;
	public float aoeEnemyAttackDistance;
	public float aoeEnemyDamageRange;
	public float aoeEnemyAttackEffectTime;

	public float slatesBaseTime;

	public float colorBoxMergeDistance;
	public float colorBoxMergeSpeed;

	public float colorBoxHide_R;
	public float colorBoxHide_G;
	public float colorBoxHide_B;
	public float colorBoxMoveSpeed;

	public float invisibleEnemyFadeTime;

	public float eyeAnimTime;

	public float staffSpeed;

	public float blackScreenTime;

	public float drawLineInterval;
	public float drawLineRadius;

	public float seaUpdateInterval;

	public float floatAJumpInterval;
	public float floatAJumpTime;

	/// <summary>
	/// G_BootState calls this once, after the asset pools are set up, so code that reads these
	/// fields earlier sees zeros. JsonUtility.FromJsonOverwrite copies the JSON values into
	/// matching field names on this existing instance.
	/// </summary>
	public void Load()
	{
		// If no asset exists at this Resources path, Resources.Load returns null and reading .text
		// throws.
		var cfg = Resources.Load<TextAsset>("Config/GameSetting").text;
		JsonUtility.FromJsonOverwrite(cfg, this);
	}
}
