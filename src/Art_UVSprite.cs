using UnityEngine;


/// <summary>
/// UV动画.
/// </summary>
public class Art_UVSprite : MonoBehaviour
{
    /// <summary>
    /// Selects which corner frame 0 sits in; with LeftBottom the row offset is flipped, because UV
    /// origin is at the bottom.
    /// </summary>
    public enum TextureOriginType
    {
        LeftTop,
        LeftBottom
    }

    /// <summary>
    /// Must be non-zero: Start divides by Row and Col to get the size of one frame.
    /// </summary>
    public int Row;
    public int Col;
    public TextureOriginType TextureOrigin = TextureOriginType.LeftBottom;
    public bool AutoPlay;
    public float Speed;
    public bool Loop;
    public bool Horizontal = true;




    int _Index;
    Vector2 _TextureScale;
    bool _SetTextureScale;
    Vector2 _textOffset;
    
    /// <summary>
    /// Set by Trigger; while true, Update runs a fade-out, a frame step and a fade-in.
    /// </summary>
    bool _Switch = false;
    float mDelta = 0.0f;
    /// <summary>
    /// 0 until the frame has been stepped during the current switch, so Next runs once per
    /// transition.
    /// </summary>
    int i;

    [SerializeField]
    float _FadeinTime = 0.3f;
    [SerializeField]
    float _FadeoutTime = 0.2f;


    public bool SetTextureScale
    {
        get { return _SetTextureScale; }
        set { _SetTextureScale = value; }
    }
    /// <summary>
    /// Starts a fade transition; mDelta is not cleared here, so a Trigger during a running
    /// transition continues from the current time.
    /// </summary>
    public void Trigger()
    {
        _Switch = true;
        i = 0;
    }

    public void ReStart()
    {
        // -1 so the Next call that follows lands on frame 0.
        this._Index = -1;
        this.Next();
    }

    void Awake()
    {
        this._Index = -1;
    }

	void Start () 
	{
        // For example, 4 columns and 2 rows give a frame size of (0.25, 0.5) in UV.
        this._TextureScale = new Vector2(1f / Col, 1f / Row);

        if (SetTextureScale)
        {
            this.GetComponent<Renderer>().material.mainTextureScale = this._TextureScale;
        }
        this.Next();
    }
	
	void Update () 
	{
#if UNITY_EDITOR
        // In the editor, the A key steps one frame by hand, independent of the fade switch.
        if (Input.GetKeyDown(KeyCode.A))
        {
            this.Next();
        }
#endif

        if (_Switch && GetComponent<Renderer>() != null && GetComponent<Renderer>().material != null)
        {
            mDelta += Time.deltaTime;
            // Fade out current clip
            if (mDelta < _FadeoutTime)
            {
                Color c = GetComponent<Renderer>().material.color;
                // Alpha goes from 1 to 0 over _FadeoutTime; at 0.1 s of 0.2 s it is 0.5.
                c.a = 1.0f - (mDelta / _FadeoutTime);
                GetComponent<Renderer>().material.color = c;
            }
            else
            {
                // Clip is faded out, pick next one
                if (i == 0)
                {
                    i = 1;
                    this.Next();
                }
                // Fade in
                if (mDelta <= _FadeoutTime + _FadeinTime)
                {
                    Color c = GetComponent<Renderer>().material.color;
                    // Alpha goes from 0 to 1 over _FadeinTime, measured from the end of the
                    // fade-out.
                    c.a = (mDelta - _FadeoutTime) / _FadeinTime;
                    GetComponent<Renderer>().material.color = c;
                }
                else
                {
                    // Fading in complete; a frame that overshoots the end still leaves full alpha.
                    Color c = GetComponent<Renderer>().material.color;
                    c.a = 1f;
                    GetComponent<Renderer>().material.color = c;
                    mDelta = 0f;
                    _Switch = false;
                }
            }

        }
	}


    /// <summary>
    /// Next this instance.
    /// </summary>
    private bool Next()
    {
        this._Index++;
        // Past the last frame, the index stays over the end without Loop and the offset is not
        // changed, so the last frame remains shown.
        if (this._Index >= this.Col * this.Row)
        {
            if (!Loop)
            {
                return false;
            }
            this._Index = 0;
        }
        if (Horizontal)
        {
            // Row-major order: with 4 columns, index 5 is column 1, row 1, giving offset (0.25,
            // 0.5) for a 4x2 sheet.
            this._textOffset = new Vector2(this._Index % this.Col * this._TextureScale.x, this._Index / this.Col  * this._TextureScale.y);
        }
        else
        {
            // Column-major order: the index runs down a column of Row frames before moving one
            // column on.
            this._textOffset = new Vector2(this._Index/ this.Row * this._TextureScale.x, this._Index % this.Row * this._TextureScale.y);
        }

        if (this.TextureOrigin == TextureOriginType.LeftBottom)
        {
            // Mirrors the row so row 0 is at the top: with a row height of 0.5, row 0 becomes y
            // 0.5.
            this._textOffset.y = 1f - this._TextureScale.y - this._textOffset.y;
        }
        this.GetComponent<Renderer>().material.mainTextureOffset = this._textOffset;

        return true;
    }




}
