/*
 * Scrolls and stretches four texture slots on this object's material every frame: _MainTex and
 * _BumpMap from the base fields, and _Texture0 and _BumpMap0 from the *_Texture0 fields. Update
 * calls UpdateTexture0 and then UpdateTexture1. Each of them first compares the cur* copies with
 * the tiling and offset fields. On a change it copies the new values across and calls ResetTiling
 * or ResetOffset, which write the main texture scale or offset and restart the clock in startTime.
 * Each slot's offset and scale is then its base value plus passTime times a speed, so the motion
 * grows linearly from the last restart. Both methods share passTime, which is refreshed from
 * Time.time at the end of each.
 */
using UnityEngine;

public class Art_UVControl : MonoBehaviour {

    /// <summary>
    /// Units per second added to the _MainTex X offset; with tiling 1, a speed of 0.2 moves one
    /// full texture width in 5 seconds.
    /// </summary>
    public float xOffsetSpeed = 0.2f;//贴图左右滚动速度
    public float yOffsetSpeed = 0.2f;//贴图上下滚动速度

    /// <summary>
    /// Read only by UpdateTexture1 for the _Texture0 offset; the base it adds to is still
    /// curOffsetX, shared with _MainTex.
    /// </summary>
    public float xOffsetSpeed_Texture0 = 0.2f;//贴图0左右滚动速度
    public float yOffsetSpeed_Texture0 = 0.2f;//贴图0上下滚动速度

    /// <summary>
    /// Starting scale of _MainTex; the written scale is this plus passTime times xTilingSpeed, and
    /// changing it at runtime restarts the clock.
    /// </summary>
    public float tilingX = 1f;//本体的X平铺数量
    public float tilingY = 1f;//本体的Y平铺数量

    public float tilingX_Texture0 = 1f;//贴图0的X平铺数量
    public float tilingY_Texture0 = 1f;//贴图0的Y平铺数量

    private float xTilingSpeed;
    private float ytilingSpeed;

    /// <summary>
    /// Requested base offset; when it differs from curOffsetX/Y, the cur copies take its value and
    /// the clock restarts.
    /// </summary>
    private float offsetX;
    private float offsetY;
    /// <summary>
    /// Base offset last applied through ResetOffset; _MainTex and _Texture0 both scroll from here.
    /// </summary>
    private float curOffsetX;
    private float curOffsetY;

    /// <summary>
    /// Starts at 1 to match the tiling defaults, so an untouched tiling does not trigger a reset on
    /// the first update.
    /// </summary>
    private float curTilingX = 1f;
    private float curTilingY = 1f;


    //法线贴图流动
    public float NormalMap_xOffsetSpeed = 0.2f;//左右滚动速度
    public float NormalMap_yOffsetSpeed = 0.2f;//上下滚动速度

    public float NormalMap_xOffsetSpeed_Texture0 = 0.2f;//贴图0左右滚动速度
    public float NormalMap_yOffsetSpeed_Texture0 = 0.2f;//贴图0上下滚动速度


    public float NormalMap_tilingX = 1f;//本体的X平铺数量
    public float NormalMap_tilingY = 1f;//本体的Y平铺数量

    public float NormalMap_tilingX_Texture0 = 1f;//贴图0的X平铺数量
    public float NormalMap_tilingY_Texture0 = 1f;//贴图0的Y平铺数量

    private float NormalMap_xTilingSpeed;
    private float NormalMap_ytilingSpeed;

    private float NormalMap_offsetX;
    private float NormalMap_offsetY;
    /// <summary>
    /// Base from which _BumpMap and _BumpMap0 scroll.
    /// </summary>
    private float NormalMap_curOffsetX;
    private float NormalMap_curOffsetY;

    private float NormalMap_curTilingX = 1f;
    private float NormalMap_curTilingY = 1f;


    //流动时间
    private float startTime;
    /// <summary>
    /// Seconds since startTime, as measured at the end of the last update call; every speed is
    /// multiplied by it.
    /// </summary>
    private float passTime;


	// Use this for initialization
	void Start () {
        // Writes the initial cur tiling (1, 1) and offset to the material before the clock starts.
        ResetTiling();
        ResetOffset();

	    startTime = Time.time;
        // No time has passed yet, so the first frame uses the base offsets and tiling.
        passTime = 0;
	}

	void ResetTiling()
	{
        // Pushes the cur tiling to the material's main texture scale; later in the same call,
        // UpdateTexture0 writes the animated _MainTex scale.
        Vector2 xy = new Vector2(curTilingX, curTilingY);
        GetComponent<Renderer>().material.mainTextureScale = xy;

        // Because the clock restarts here, a tiling change also restarts every slot's offset
        // scroll from its base.
        startTime = Time.time;//计时器归零
	}

	void ResetOffset()
	{
        Vector2 xy = new Vector2(curOffsetX, curOffsetY);
        GetComponent<Renderer>().material.mainTextureOffset = xy;

        startTime = Time.time;//计时器归零
	}
	
	// Update is called once per frame
	void Update () {
        // UpdateTexture0 runs with passTime from the previous frame and refreshes it at its end,
        // so UpdateTexture1 uses this frame's value.
        UpdateTexture0();
        UpdateTexture1();
	}


    //更新贴图0
    void UpdateTexture0()
    {

        // An exact float comparison: any edit, however small, copies the new tiling and restarts
        // the clock through ResetTiling.
        if (curTilingX != tilingX || curTilingY != tilingY)
        {
            curTilingX = tilingX;
            curTilingY = tilingY;

            ResetTiling();
        }


        // The same check for the base offset; after it, both slots scroll again from the new
        // curOffsetX and curOffsetY.
        if (curOffsetX != offsetX || curOffsetY != offsetY)
        {
            curOffsetX = offsetX;
            curOffsetY = offsetY;

            ResetOffset();
        }



        // Scale grows linearly: with tilingX 2 and xTilingSpeed 0.5, after 4 s the X scale is 2 +
        // 4 × 0.5 = 4.
        float tillingMainSpeedX = passTime *  xTilingSpeed;
        float tillingMainX = tilingX + tillingMainSpeedX;

        float tillingMainSpeedY = passTime * ytilingSpeed;
        float tillingMainY = tilingY +tillingMainSpeedY;

        // The normal map is scaled separately, from the NormalMap_ tiling fields and speeds.
        float NormalMap_tillingMainSpeedX = passTime * NormalMap_xTilingSpeed;
        float NormalMap_tillingMainX = NormalMap_tilingX + NormalMap_tillingMainSpeedX;

        float NormalMap_tillingMainSpeedY = passTime * NormalMap_ytilingSpeed;
        float NormalMap_tillingMainY = NormalMap_tilingY + NormalMap_tillingMainSpeedY;

        //2. 给材质球的噪点设置
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(tillingMainX, tillingMainY));
        GetComponent<Renderer>().material.SetTextureScale("_BumpMap", new Vector2(NormalMap_tillingMainX, NormalMap_tillingMainY));




        // Offset grows linearly from the base: with curOffsetX 0 and xOffsetSpeed 0.2, after 3 s
        // the X offset is 0.6.
        float speedX = passTime * xOffsetSpeed ;
        float positionX = curOffsetX + speedX;

        float speedY = passTime * yOffsetSpeed ;
        float positionY = curOffsetY + speedY;


        float NormalMap_speedX = passTime * NormalMap_xOffsetSpeed;
        // A local with the same name as the field; the field itself is not changed here.
        float NormalMap_offsetX = NormalMap_curOffsetX + NormalMap_speedX;

        float NormalMap_speedY = passTime * NormalMap_yOffsetSpeed;
        float NormalMap_offsetY = NormalMap_curOffsetY + NormalMap_speedY;

        //2. 给材质球的噪点设置
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(positionX, positionY));
        GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(NormalMap_offsetX, NormalMap_offsetY));


        // Computed after the material writes, so this value takes effect on the next call.
        passTime = Time.time - startTime;
    }

    //更新贴图1
    void UpdateTexture1()
    {

        // Repeats UpdateTexture0's checks; since UpdateTexture0 has just synced the cur copies
        // this frame, these only fire if the fields change between the two calls.
        if (curTilingX != tilingX || curTilingY != tilingY)
        {
            curTilingX = tilingX;
            curTilingY = tilingY;

            ResetTiling();
        }


        if (curOffsetX != offsetX || curOffsetY != offsetY)
        {
            curOffsetX = offsetX;
            curOffsetY = offsetY;

            ResetOffset();
        }


        // _Texture0 scale starts from its own tiling fields.
        float tillingMainSpeedX = passTime *  xTilingSpeed;
        float tillingMainX = tilingX_Texture0 + tillingMainSpeedX;

        float tillingMainSpeedY = passTime * ytilingSpeed;
        float tillingMainY = tilingY_Texture0 +tillingMainSpeedY;

        // Tiling speeds are shared with the main slots; only the starting tiling differs.
        float NormalMap_tillingMainSpeedX = passTime * NormalMap_xTilingSpeed;
        float NormalMap_tillingMainX = NormalMap_tilingX_Texture0 + NormalMap_tillingMainSpeedX;

        float NormalMap_tillingMainSpeedY = passTime * NormalMap_ytilingSpeed;
        float NormalMap_tillingMainY = NormalMap_tilingY_Texture0 + NormalMap_tillingMainSpeedY;

        //2. 给材质球的噪点设置
        GetComponent<Renderer>().material.SetTextureScale("_Texture0", new Vector2(tillingMainX, tillingMainY));
        GetComponent<Renderer>().material.SetTextureScale("_BumpMap0", new Vector2(NormalMap_tillingMainX, NormalMap_tillingMainY));




        // Uses the _Texture0 speeds but the same curOffsetX/Y base as _MainTex.
        float speedX = passTime * xOffsetSpeed_Texture0;
        float positionX = curOffsetX + speedX;

        float speedY = passTime * yOffsetSpeed_Texture0;
        float positionY = curOffsetY + speedY;


        // _BumpMap0 starts from the same NormalMap_curOffsetX/Y base as _BumpMap.
        float NormalMap_speedX = passTime * NormalMap_xOffsetSpeed_Texture0;
        float NormalMap_offsetX = NormalMap_curOffsetX + NormalMap_speedX;

        float NormalMap_speedY = passTime * NormalMap_yOffsetSpeed_Texture0;
        float NormalMap_offsetY = NormalMap_curOffsetY + NormalMap_speedY;

        //2. 给材质球的噪点设置
        GetComponent<Renderer>().material.SetTextureOffset("_Texture0", new Vector2(positionX, positionY));
        GetComponent<Renderer>().material.SetTextureOffset("_BumpMap0", new Vector2(NormalMap_offsetX, NormalMap_offsetY));


        // Time.time does not change within a frame, so this gives the same value as the end of
        // UpdateTexture0.
        passTime = Time.time - startTime;
    }

}
