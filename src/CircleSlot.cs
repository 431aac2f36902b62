/*
 * Drives a four-slot colored dial that turns in 90-degree steps and scores whichever slot ends up
 * at the marker against a target color. RotateCW and RotateCCW pick the next step index. Rotate
 * tweens baseNode with DOTween, and RotateComplete then runs calculateMatch as an automatic check.
 * CheckMatch runs the same logic as a manual check, which can apply a penalty. calculateMatch
 * stores the found slot color's name in currentSlot for other components to read. Start assigns
 * the tween id, places the marker, sets sorting orders and paints each slot's plate and symbol
 * from EditableColors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[ExecuteInEditMode]
public class CircleSlot : MonoBehaviour
{
    /// <summary>
    /// Order matters: calculateMatch casts Top..Left to 0..3, and None (4) makes its shift loop
    /// wrap fully around.
    /// </summary>
    [System.Serializable]
    public enum Positions
    {
        Top,
        Right,
        Bottom,
        Left,
        None
    }

    [System.Serializable]
    public enum Colors
    {
        None,
        Black,
        Blue,
        Green,
        Pink,
        Red,
        Yellow
    }

    /// <summary>
    /// Maps a Colors value to the tint for a slot plate and the sprite for its symbol; the
    /// constructor leaves symbol null, so the sprite must be set in the Inspector.
    /// </summary>
    [System.Serializable]
    public struct HexColor
    {
        public Colors colorEnum;
        public Color32 color;
        public Sprite symbol;

        public HexColor(Colors c, Color32 c2)
        {
            colorEnum = c;
            color = c2;
            symbol = null;
        }
    }
    
    [System.Serializable]
    public class CircleSlotEvent : UnityEvent
    { }

    /// <summary>
    /// Base sorting order; setZIndex stacks the dial's renderers from zIndex up to zIndex + 6.
    /// </summary>
    public int zIndex = 5;
    /// <summary>
    /// Duration in seconds of one 90-degree rotation tween.
    /// </summary>
    public float speed = 0.15f;
    /// <summary>
    /// Points added on a match and removed on a manual mismatch; a value of zero or less turns that
    /// scoring branch off.
    /// </summary>
    public int bonus = 2;
    public int penalty = 2;

    #region slots setup
    /// <summary>
    /// Edge of the dial where the marker sits; calculateMatch reads the slot color currently turned
    /// to that edge.
    /// </summary>
    public Positions markerPosition;
    /// <summary>
    /// Target color; None turns off all match and mismatch handling, while currentSlot is still
    /// updated.
    /// </summary>
    public Colors MatchWith;

    [Space(10)]
    public Colors TopSlotColor;
    public Colors RightSlotColor;
    public Colors BottomSlotColor;
    public Colors LeftSlotColor;
    /// <summary>
    /// Enum name of the color last found at the marker, e.g. "Blue"; CircleChecker compares its id
    /// against this.
    /// </summary>
    public string currentSlot;
    #endregion

    #region colors setup
    /// <summary>
    /// Lookup table for the four setup methods; a color missing from it leaves the plate at the
    /// default Color32 and the symbol sprite null.
    /// </summary>
    public List<HexColor> EditableColors = new List<HexColor>()
    {
        new HexColor(Colors.Black, new Color32(24, 25, 39, 255)),
        new HexColor(Colors.Blue, new Color32(124, 193, 251, 255)),
        new HexColor(Colors.Green, new Color32(84, 253, 113,255)),
        new HexColor(Colors.Pink, new Color32(255, 105, 214, 255)),
        new HexColor(Colors.Red, new Color32(255, 34, 34, 255)),
        new HexColor(Colors.Yellow, new Color32(231, 255, 2, 255))
    };
    #endregion
    #region triggers setup
    public CircleSlotEvent onAutoMatch;
    public CircleSlotEvent onMatch;
    public CircleSlotEvent onMissMatch;
    #endregion
    #region animations setup
    public CircleSlotEvent beforeRotation;
    public CircleSlotEvent afterRotation;
    #endregion

    #region scene objects
    [Space(10)]
    public GameObject center;
    public GameObject mark;

    public GameObject baseNode;
    public GameObject back;

    public GameObject top;
    public GameObject right;
    public GameObject bottom;
    public GameObject left;

    public GameObject topPlate;
    public GameObject rightPlate;
    public GameObject bottomPlate;
    public GameObject leftPlate;

    public GameObject topSymbol;
    public GameObject rightSymbol;
    public GameObject bottomSymbol;
    public GameObject leftSymbol;
    #endregion

    /// <summary>
    /// Unique DOTween id set in Start, so Rotate kills only this dial's tween.
    /// </summary>
    private string id;
    /// <summary>
    /// Rotation step from 0 to 3; baseNode's z angle is 90 * currentPos degrees.
    /// </summary>
    private int currentPos = 0;
    /// <summary>
    /// True for the length of a rotation tween; rotate requests made meanwhile are dropped, not
    /// queued.
    /// </summary>
    private bool isAnimating = false;
    private bool isLocked = false;

    /// <summary>
    /// Layers back, base, center, slot pieces, plates, symbols and marker in rising order, with all
    /// four slots sharing each layer's value; with zIndex 5 the back draws at 5 and the marker at
    /// 11, on top.
    /// </summary>
    private void setZIndex()
    {
        back.GetComponent<SpriteRenderer>().sortingOrder = zIndex;

        baseNode.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 1;
        center.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 2;

        top.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 3;
        right.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 3;
        bottom.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 3;
        left.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 3;

        topPlate.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 4;
        rightPlate.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 4;
        bottomPlate.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 4;
        leftPlate.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 4;

        topSymbol.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 5;
        rightSymbol.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 5;
        bottomSymbol.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 5;
        leftSymbol.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 5;

        mark.GetComponent<SpriteRenderer>().sortingOrder = zIndex + 6;
    }

    /// <summary>
    /// Steps currentPos up with wraparound, so 3 goes to 0; a growing positive z angle turns the
    /// dial counterclockwise.
    /// </summary>
    public void RotateCCW()
    {
        if (currentPos + 1 > 3)
        {
            Rotate(0);
        }
        else
        {
            Rotate(currentPos + 1);
        }
    }

    /// <summary>
    /// Steps currentPos down with wraparound, so 0 goes to 3.
    /// </summary>
    public void RotateCW()
    {
        if (currentPos - 1 < 0)
        {
            Rotate(3);
        }
        else
        {
            Rotate(currentPos - 1);
        }
    }

    private void Rotate(int i)
    {
        if (isLocked)
        {
            return;
        }

        if (isAnimating)
        {
            return;
        }

        isAnimating = true;
        // Kills any leftover tween with this id and stops coroutines before the new tween starts.
        DOTween.Kill(id);
        StopAllCoroutines();

        beforeRotation.Invoke();


        Vector3 newPos = new Vector3(0, 0, 90 * i);

        // currentPos changes before the tween ends, so calculateMatch in RotateComplete already
        // sees the new step.
        currentPos = i;
        
        SFXManager.instance.swapSound();
        // OutQuad ease over speed seconds; OnComplete hands over to RotateComplete, which clears
        // isAnimating.
        baseNode.transform.DOLocalRotate(newPos, speed).SetEase(Ease.OutQuad).SetId(id).OnComplete(RotateComplete);
    }

    private void RotateComplete()
    {
        afterRotation.Invoke();

        // Passing true marks an automatic check: a match fires onAutoMatch, and a mismatch is not
        // penalized.
        calculateMatch(true);

        // Cleared last, so no new rotation can start while this rotation's match events are
        // running.
        isAnimating = false;
    }

    /// <summary>
    /// Finds which slot color sits at the marker after rotation. The first swap of 1 and 3 turns
    /// the counterclockwise step count into a clockwise index. The loop then subtracts the marker's
    /// index modulo 4, and the second swap maps the result back to Top/Right/Bottom/Left. Example:
    /// currentPos 1 with marker Right gives 3, then 2, so BottomSlotColor is read; a 90-degree
    /// counterclockwise turn brings the bottom slot to the right edge.
    /// </summary>
    private void calculateMatch(bool isAuto)
    {
        int currentPosition;

        if (currentPos == 3)
        {
            currentPosition = 1;
        }
        else if (currentPos == 1)
        {
            currentPosition = 3;
        }
        else
        {
            currentPosition = currentPos;
        }

        int point = currentPosition;

        // With marker None (4) the loop subtracts four times and returns point to its start, so
        // point ends up equal to currentPos.
        for (int i = 1; i <= (int)markerPosition; i++)
        {
            point--;

            if (point < 0)
            {
                point = 3;
            }
        }

        if (point == 3)
        {
            point = 1;
        }
        else if (point == 1)
        {
            point = 3;
        }

        Colors currentSlotColor = Colors.None;

        switch (point)
        {
            case 0:
                currentSlotColor = TopSlotColor;
                break;
            case 1:
                currentSlotColor = RightSlotColor;
                break;
            case 2:
                currentSlotColor = BottomSlotColor;
                break;
            case 3:
                currentSlotColor = LeftSlotColor;
                break;
        }

        // Set even when MatchWith is None, so CircleChecker can still compare names.
        currentSlot = currentSlotColor.ToString();

        if (MatchWith == Colors.None)
        {
            return;
        }

        if (MatchWith == currentSlotColor)
        {
            #region scoring
            // match
            if (isAuto)
            {
                onAutoMatch.Invoke();
            }
            else
            {
                onMatch.Invoke();
            }

            SFXManager.instance.Play("good");

            if (Hero.instance != null)
            {
                Hero.instance.trigger("happy");
            }

            // A positive bonus adds points through functions.instance and shows a floating label
            // at the dial, e.g. "+2" with the default.
            if (bonus > 0)
            {
                functions.instance.add(bonus);
                FloatingText.instance.triggerP("+" + bonus, transform.position);
            }
            #endregion
        }
        else if (!isAuto)
        {
            #region scoring
            // Only manual checks reach here; an automatic mismatch after rotation does nothing.
            // With penalty above zero, the level counts an error, the hero turns sad, the camera
            // shakes and penalty points are removed.
            if (penalty > 0)
            {
                LevelSettings.instance.addError();

                if (Hero.instance != null)
                {
                    Hero.instance.trigger("sad");
                }

                if (cameraController.instance != null)
                {
                    cameraController.instance.ScreenShake(0.5f);
                }

                functions.instance.remove(penalty);
                FloatingText.instance.triggerN("-" + penalty, transform.position);
                SFXManager.instance.Fail();
            }
            #endregion

            // Fires on every manual mismatch, even when penalty is zero.
            onMissMatch.Invoke();
        }
    }
    
    /// <summary>
    /// Sets the target by enum name; System.Enum.Parse is case-sensitive here and throws for a name
    /// that is not a Colors member. Ignored while locked.
    /// </summary>
    public void changeMatch(string c)
    {
        if (isLocked)
        {
            return;
        }

        MatchWith = (Colors)System.Enum.Parse(typeof(Colors), c);

        SFXManager.instance.Play("star");
    }

    /// <summary>
    /// Manual check, so a mismatch is penalized, unlike the automatic check after rotation.
    /// </summary>
    public void CheckMatch()
    {
        if (isLocked)
        {
            return;
        }
        calculateMatch(false);
    }

    /// <summary>
    /// Blocks Rotate, changeMatch and CheckMatch until unLock is called.
    /// </summary>
    public void setLock()
    {
        isLocked = true;
    }

    public void unLock()
    {
        isLocked = false;
    }

    // Use this for initialization
    private void Start()
    {
        // Each dial gets its own id, so DOTween.Kill in Rotate leaves other dials' tweens running.
        id = System.Guid.NewGuid().ToString();
        setMarkerPosition();
        setZIndex();

        // Because of ExecuteInEditMode, Start also runs in the editor, so plates and symbols are
        // painted in edit mode too.
        setupLeft();
        setupRight();
        setupTop();
        setupBottom();
    }
    
    #region setup colors
    /// <summary>
    /// Hides the marker for None; otherwise places it 90 local units out on the chosen edge and
    /// turns it by the matching angle, e.g. Right goes to (90, 0) rotated -90 degrees.
    /// </summary>
    private void setMarkerPosition()
    {
        if (markerPosition == Positions.None)
        {
            mark.SetActive(false);
        }
        else
        {
            Vector2 newPosition = new Vector2(0, 0);
            Vector3 rotation = new Vector3(0, 0, 0);

            switch (markerPosition)
            {
                case Positions.Right:
                    newPosition.x = 90;
                    newPosition.y = 0;
                    rotation.z = -90;
                    break;
                case Positions.Bottom:
                    newPosition.x = 0;
                    newPosition.y = -90;
                    rotation.z = 180;
                    break;
                case Positions.Left:
                    newPosition.x = -90;
                    newPosition.y = 0;
                    rotation.z = 90;
                    break;
                case Positions.Top:
                default:
                    newPosition.x = 0;
                    newPosition.y = 90;
                    rotation.z = 0;
                    break;
            }

            mark.transform.localRotation = Quaternion.Euler(rotation);
            mark.transform.localPosition = newPosition;
        }
    }

    /// <summary>
    /// Skips None, which keeps whatever the renderers already show. Otherwise it takes the last
    /// EditableColors entry whose colorEnum matches, applying its tint to the plate and its sprite
    /// to the symbol. The other three setup methods do the same for their own slots.
    /// </summary>
    private void setupLeft()
    {
        if (LeftSlotColor == Colors.None)
        {
            return;
        }

        Color32 tColor = new Color32();
        Sprite tSymbol = null;

        foreach (HexColor kvp in EditableColors)
        {
            if (kvp.colorEnum == LeftSlotColor)
            {
                tColor = kvp.color;
                tSymbol = kvp.symbol;
            }
        }

        leftSymbol.GetComponent<SpriteRenderer>().sprite = tSymbol;
        leftPlate.GetComponent<SpriteRenderer>().color = tColor;
    }

    private void setupRight()
    {
        if (RightSlotColor == Colors.None)
        {
            return;
        }

        Color32 tColor = new Color32();
        Sprite tSymbol = null;

        foreach (HexColor kvp in EditableColors)
        {
            if (kvp.colorEnum == RightSlotColor)
            {
                tColor = kvp.color;
                tSymbol = kvp.symbol;
            }
        }

        rightSymbol.GetComponent<SpriteRenderer>().sprite = tSymbol;
        rightPlate.GetComponent<SpriteRenderer>().color = tColor;
    }

    private void setupTop()
    {
        if (TopSlotColor == Colors.None)
        {
            return;
        }

        Color32 tColor = new Color32();
        Sprite tSymbol = null;

        foreach (HexColor kvp in EditableColors)
        {
            if (kvp.colorEnum == TopSlotColor)
            {
                tColor = kvp.color;
                tSymbol = kvp.symbol;
            }
        }

        topSymbol.GetComponent<SpriteRenderer>().sprite = tSymbol;
        topPlate.GetComponent<SpriteRenderer>().color = tColor;
    }

    private void setupBottom()
    {
        if (BottomSlotColor == Colors.None)
        {
            return;
        }

        Color32 tColor = new Color32();
        Sprite tSymbol = null;

        foreach (HexColor kvp in EditableColors)
        {
            if (kvp.colorEnum == BottomSlotColor)
            {
                tColor = kvp.color;
                tSymbol = kvp.symbol;
            }
        }

        bottomSymbol.GetComponent<SpriteRenderer>().sprite = tSymbol;
        bottomPlate.GetComponent<SpriteRenderer>().color = tColor;
    }
    #endregion
}
