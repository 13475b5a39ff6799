/*
 * Turns the single-finger touch from Input into gesture events and broadcasts them through the
 * static On_Touch event. On each frame with exactly one touch, Update follows the touch from Began
 * to Ended or Canceled, keeping its start position and start time. It raises Down, LongTap, Move,
 * swipe, Tap and Up events, and most general events are followed by a Left or Right variant chosen
 * by which half of the screen the finger is on. When nguiCompatible is set, touches that ray-hit
 * nGUILayers through any camera in nGUICameras are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class XTTouch : MonoBehaviour
{
    public enum TouchType
    {
        None,
        Down,
        DownLeft,
        DownRight,
        Up,
        UpLeft,
        UpRight,
        Move,
        Tap,
        TapLeft,
        TapRight,
        LongTap,
        LongTapLeft,
        LongTapRight,
        SwipeLeft,
        SwipeRight,
        SwipeUp,
        SwipeDown,
    }
    
    #region "delegates"
    /// <summary>
    /// Handlers receive the gesture type and the Touch captured this frame. The event is static, so
    /// subscriptions outlast this component.
    /// </summary>
    static public event Action<TouchType, Touch> On_Touch;
    #endregion

    public bool nguiCompatible;
    
    /// <summary>
    /// NGUI layers to cast rays against
    /// </summary>
    public LayerMask nGUILayers;

    /// <summary>
    /// Minimum amount of time for a touch to count as a long tap
    /// </summary>
    public float longTapTime = 1;
    
    /// <summary>
    /// Minimum dot product between the swipe direction and the chosen world axis (left, right, etc)
    /// </summary>
    public float swipeTolerance = 0.85f;

    public static XTTouch Instance;

    // Events double-check values
    float startTimeAction;
    /// <summary>
    /// Unscaled real seconds since Began, updated on each later frame of the touch. On release it
    /// separates a tap from a long tap.
    /// </summary>
    float timeSinceStartAction;

    // Touch information and gesture control
    public float swipeDistanceThreshold = 10f;
    /// <summary>
    /// Cameras that IsTouchHoverNGui casts through. With an empty list, no touch ever counts as
    /// being over the UI.
    /// </summary>
    public List<Camera> nGUICameras = new List<Camera>();
    private Camera touchCamera;
    private Touch currentTouch;
    private Vector3 startPos, endPos;
    /// <summary>
    /// Set on Began and cleared on Ended or Canceled. Later phases of a touch whose Began was
    /// filtered out (for example because it began over NGUI) are dropped.
    /// </summary>
    private bool gestureBegin;

    void Awake()
    {
        Instance = this;
    }

    #region "public properties"
    /// <summary>
    /// Falls back to Camera.main lazily and queries it again for as long as it is null.
    /// </summary>
    public Camera TouchCamera
    {
        get
        {
            if (touchCamera == null)
            {
                touchCamera = Camera.main;
            }
            return touchCamera;
        }
    }
    #endregion

    /// <summary>
    /// With zero fingers or more than one finger, nothing is raised and a gesture in progress is
    /// not ended.
    /// </summary>
    void Update()
    {
        // Single touch as of now
        if (GetTouchCount() != 1)        
            return;
        
        currentTouch = GetTouch(0);

		// This check runs every frame, so a finger that slides onto NGUI stops getting events for
		// that touch, including its Up.
		if (nguiCompatible && IsTouchHoverNGui(currentTouch))
            return;
		
        if (currentTouch.phase == TouchPhase.Began)
        {
            gestureBegin = true;
            startPos = endPos = currentTouch.position;
            startTimeAction = Time.realtimeSinceStartup;
            
			RaiseEvent(TouchType.Down);

            // The side is decided by the finger's x position against half the screen width. For
            // example, on a 1080-pixel-wide screen, x = 539 is Left and x = 540 is Right.
            if (currentTouch.position.x < Screen.width * 0.5f)
            {
                RaiseEvent(TouchType.DownLeft);
            }
            else
            {
                RaiseEvent(TouchType.DownRight);
            }
        }
        else
        {
            if (!gestureBegin)
                return;

			timeSinceStartAction = Time.realtimeSinceStartup - startTimeAction;

			if (currentTouch.phase == TouchPhase.Stationary)  
			{
				// LongTap fires on every Stationary frame after longTapTime, not once. With
				// longTapTime 1 at 60 fps, holding still for 2 seconds gives about 60 LongTap
				// events.
				if (timeSinceStartAction > longTapTime)
				{
					RaiseEvent(TouchType.LongTap);
				
					if (currentTouch.position.x < Screen.width * 0.5f)
					{
						RaiseEvent(TouchType.LongTapLeft);
					}
					else
					{
						RaiseEvent(TouchType.LongTapRight);
					}				
				}
			}
			else if (currentTouch.phase == TouchPhase.Moved)
			{			
				RaiseEvent(TouchType.Move);
			}
			else if (currentTouch.phase == TouchPhase.Ended || currentTouch.phase == TouchPhase.Canceled)
			{			
				gestureBegin = false;
				endPos = currentTouch.position;

                bool tapAvailable = true;

				// Only the Began and release positions count, measured in pixels. A finger that
				// wanders and comes back within 10 pixels of its start still counts as a tap.
				if (Vector2.Distance(startPos, endPos) > swipeDistanceThreshold)
				{
					CalcSwipe(startPos, endPos);
                    tapAvailable = false;
				}

                if (tapAvailable)
                {
                    // Vector2.Distance(startPos, endPos) <= swipeDistanceThreshold
                    if (timeSinceStartAction < longTapTime)
                    {
                        RaiseEvent(TouchType.Tap);
                        
                        if (currentTouch.position.x < Screen.width * 0.5f)
                        {
                            RaiseEvent(TouchType.TapLeft);
                        }
                        else
                        {
                            RaiseEvent(TouchType.TapRight);
                        }
                    }
                }
			
				// Up always follows on release, after any swipe or tap events.
				RaiseEvent(TouchType.Up);

				if (currentTouch.position.x < Screen.width * 0.5f)
				{
					RaiseEvent(TouchType.UpLeft);
				}
				else
				{
					RaiseEvent(TouchType.UpRight);
				}
			}
        }
    }   

    /// <summary>
    /// Every raised event is also written to the log as a warning, whether or not anyone is
    /// subscribed.
    /// </summary>
    void RaiseEvent(TouchType type)
    {
        if (On_Touch != null)
        {
            On_Touch(type, currentTouch);
        }

        Debug.LogWarning("RaiseEvent:" + type);
    }
    
    void CalcSwipe(Vector2 start, Vector2 end)
    {
        // The direction is a unit vector, so its dot product with an axis equals that component. A
        // drag of (30, 40) becomes (0.6, 0.8): y dominates, but 0.8 < 0.85, so no swipe is raised
        // and the tap is still suppressed.
        Vector2 verifyDot = (end - start).normalized;

        //swiping at y
        if (Mathf.Abs(verifyDot.y) > Mathf.Abs(verifyDot.x))
        {
			if (Vector2.Dot(verifyDot, Vector2.up) >= swipeTolerance)
			{
				RaiseEvent(TouchType.SwipeUp);
			}

			if (Vector2.Dot(verifyDot, -Vector2.up) >= swipeTolerance)
			{
                RaiseEvent(TouchType.SwipeDown);
            }
        }
        //swiping at x
        else
        {
            if (Vector2.Dot(verifyDot, Vector2.right) >= swipeTolerance)
            {
                RaiseEvent(TouchType.SwipeRight);
            }

            if (Vector2.Dot(verifyDot, -Vector2.right) >= swipeTolerance)
            {
                RaiseEvent(TouchType.SwipeLeft);
            }
        }
    }

    public int GetTouchCount()
    {
        return Input.touchCount;
    }

    /// <summary>
    /// The argument is used as an index into this frame's touches, which is what Input.GetTouch
    /// expects.
    /// </summary>
    public Touch GetTouch(int fingerId)
    {
        return Input.GetTouch(fingerId);
    }

    bool IsTouchHoverNGui(Touch touch)
    {
        bool hitted = false;
        // Stops at the first camera whose ray hits within unlimited distance on nGUILayers.
        for (var i = 0; !hitted && i < nGUICameras.Count; i++)
        {
            var ray = nGUICameras[i].ScreenPointToRay(touch.position);
            RaycastHit rayHit;
            hitted = Physics.Raycast(ray, out rayHit, float.MaxValue, nGUILayers);
        }

        return hitted;
    }
}
