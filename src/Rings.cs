/*
 * A draggable piece made of several rings, where an inactive ring object marks an empty slot. On
 * Start it maps each child Ring to a RingType by its GameObject name, colours the active ones
 * unless this is the first entry, and slides in from below; it then asks GameLogic whether the
 * game is already over. Mouse down lifts the piece and reports it to GameLogic. Drag makes it
 * follow the pointer. On mouse up, GameLogic validates the drop: on success the piece is settled
 * and RingGenerator makes new rings, otherwise the piece tweens back. CompareRings is the
 * placement test against a grid cell's Rings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Rings : MonoBehaviour
{
    /// <summary>
    /// Passed by ref to RingGenerator.GetRandomRingsColor, so the generator can read and update the
    /// colours already chosen for this piece.
    /// </summary>
    [SerializeField] private List<int> _currentColors = new List<int>();

    /// <summary>
    /// Built in InitRings; SetRing uses it to find the ring that matches an incoming type.
    /// </summary>
    public Dictionary<RingType, Ring> Slots;

    private const float SelectOffsetY = 0.5f;
    private const float RingsScale = 0.42f;

    /// <summary>
    /// Pointer position minus the lifted piece position, recorded on grab; subtracting it while
    /// dragging keeps the grab point under the pointer instead of snapping the pivot to it.
    /// </summary>
    private Vector3 _selectOffsetVector;

    /// <summary>
    /// Each ring's GameObject name must be a RingType member name, or Enum.Parse throws; two rings
    /// with the same name make Slots.Add throw.
    /// </summary>
    [SerializeField] private Ring[] _ringsList;
    private Vector3 _initPosition;

    public bool Settled { get; set; }
    public bool Selecting { get; set; }

    private void Start()
    {
        InitRings();

        SetMaskInteraction(true);
        // Must be recorded before PlaySlideInAnim moves the piece, since it is both the slide-in
        // target and the snap-back target; reversing the order would store the offscreen start.
        _initPosition = transform.position;
        PlaySlideInAnim();

        //check on start, if current rings are unplaceable, end game
        if (MonoSingleton<GameLogic>.Instance.CheckGameOver(this))
        {
            MonoSingleton<GameLogic>.Instance.OnGameOver();
        }
    }

    protected virtual void InitRings()
    {
        Slots = new Dictionary<RingType, Ring>();
        foreach (var ring in _ringsList)
        {
            var ringType = (RingType) Enum.Parse(typeof(RingType), ring.name);
            ring.RingType = ringType;
            Slots.Add(ringType, ring);

            ring.transform.localScale = new Vector3(RingsScale, RingsScale, RingsScale);
        }

        // When FirstEnter is true, no colours are assigned here, so the sprites set up in the
        // scene remain.
        if (!PlayerPrefsManager.FirstEnter)
        {
            SetNumAndColor();
        }
    }

    private void PlaySlideInAnim()
    {
        // The slide starts at local (0, -2, 0) and tweens over 0.4 s to the world position saved
        // in Start.
        transform.localPosition = new Vector3(0, -2, 0);
        transform.DOMove(_initPosition, .4f);
    }

    private void SetNumAndColor()
    {
        for (var i = 0; i < _ringsList.Length; i++)
        {
            if (!_ringsList[i].gameObject.activeSelf)
            {
                continue;
            }

            var ring = _ringsList[i];
            var rand = MonoSingleton<RingGenerator>.Instance.GetRandomRingsColor(ref _currentColors);
            ring.SetColor((RingColor) rand);

        }
    }

    /// <summary>
    /// Inactive rings count as free slots; a grid cell whose rings are all inactive returns every
    /// type in _ringsList.
    /// </summary>
    public List<RingType> GetAvailableSlots()
    {
        var availableGridSlots = new List<RingType>();
        foreach (var ring in _ringsList)
        {
            if (!ring.gameObject.activeSelf)
            {
                availableGridSlots.Add(ring.RingType);
            }
        }

        return availableGridSlots;
    }

    /// <summary>
    /// Returns false if the target has no free slot, or if any active ring here has a type that is
    /// not free in the target. This check finishes before anything is copied, so a failing piece
    /// never partly moves. Example: active types A and B with free types A and C fails on B. With
    /// moveRings false it only tests.
    /// </summary>
    public bool CompareRings(Rings gridRings, bool moveRings = true)
    {
        // availableGridSlots is a list of available ring slots, count is # of 1x1 slots
        var availableGridSlots = gridRings.GetAvailableSlots();
        if (availableGridSlots.Count == 0)
        {
            return false;
        }

        // valid rings is a list of key value pairs of the correct rings to be replaced with corresponding coloured rings, 
        // count is same as number of pieces in list
        var validRings = new List<KeyValuePair<RingType, Ring>>();

        foreach (var ring in _ringsList)
        {
            if (!ring.gameObject.activeSelf) continue;

            if (availableGridSlots.Contains(ring.RingType))
            {
                validRings.Add(new KeyValuePair<RingType, Ring>(ring.RingType, ring));
            }
            else //if not all current rings fit, fill return false
            {
                return false;
            }

        }

        if (moveRings)
        {
            foreach (var validRing in validRings)
            {
                gridRings.SetRing(validRing);
            }
        }

        return true;
    }

    public bool IsRingsActive()
    {
        foreach (var ring in _ringsList)
        {
            if (ring.gameObject.activeSelf)
            {
                return true;
            }
        }

        return false;
    }

    public void SetRingsActive(bool isActive)
    {
        foreach (var ring in _ringsList)
        {
            ring.gameObject.SetActive(isActive);
        }
    }

    public void SetLayers(bool isInit)
    {
        // Unsettled pieces use sorting order 3 and settled ones 1, so a piece being placed draws
        // above placed ones.
        var layerNum = isInit ? 3 : 1;
        foreach (var ring in _ringsList)
        {
            ring.Sprite.sortingOrder = layerNum;
        }
    }

    public void SetMaskInteraction(bool isInteract)
    {
        foreach (var ring in _ringsList)
        {
            ring.Sprite.maskInteraction =
                isInteract ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
        }
    }

    /// <summary>
    /// Only the colour crosses over: the grid's own ring for that type is activated and recoloured,
    /// and the source Ring is left unchanged.
    /// </summary>
    public void SetRing(KeyValuePair<RingType, Ring> ring)
    {
        // activate correct ring and change to selected color
        Slots[ring.Key].gameObject.SetActive(true);
        Slots[ring.Key].SetColor(ring.Value.RingColor);

    }

    protected void OnMouseDown()
    {
        if (MonoSingleton<GameLogic>.Instance.State == GameState.Over)
        {
            return;
        }

        // This runs before the Settled and Selecting checks, so even an ignored click removes the
        // mask.
        SetMaskInteraction(false); 

        const int pointerId = 0;

        // A press over a UI element, on a settled piece, or during a selection already in progress
        // does not start a new grab.
        if (Settled || EventSystem.current.IsPointerOverGameObject(pointerId) || Selecting)
        {
            return;
        }

        Selecting = true;

        var mouseWorldPos = Input.mousePosition;
        //set mouse position into world, convert into vector2
        mouseWorldPos = Camera.main.ScreenToWorldPoint(mouseWorldPos);
        mouseWorldPos = new Vector3(mouseWorldPos.x, mouseWorldPos.y);

        //get touch position to screen and offset the ring with other
        transform.position = new Vector3(transform.position.x, transform.position.y + SelectOffsetY);
        _selectOffsetVector = mouseWorldPos - transform.position;

        MonoSingleton<AudioManager>.Instance.PlaySound("Sounds/grab", 4f);
        MonoSingleton<GameLogic>.Instance.SetSelectedRing(this, true);
        MonoSingleton<GameLogic>.Instance.GetPossibleFill(this);
    }

    protected void OnMouseDrag()
    {
        if (!Selecting)
        {
            return;
        }

        var mouseWorldPos = Input.mousePosition;
        //set mouse position into world, convert into vector2
        mouseWorldPos = Camera.main.ScreenToWorldPoint(mouseWorldPos);
        mouseWorldPos = new Vector3(mouseWorldPos.x, mouseWorldPos.y);

        var offset = mouseWorldPos - _selectOffsetVector;
        // z is forced to 0 so the piece stays in the 2D plane.
        transform.position = new Vector3(offset.x, offset.y);

    }

    protected void OnMouseUp()
    {
        if (!Selecting)
        {
            return;
        }

        if (MonoSingleton<GameLogic>.Instance.CheckFillValidation(this))
        {
            //set valid rings
            MonoSingleton<GameLogic>.Instance.SetPossibleRings();

            Selecting = false;
            // Settled makes OnMouseDown ignore this piece from now on; NewRings is cleared before
            // GenerateRings is called.
            Settled = true;
            MonoSingleton<RingGenerator>.Instance.NewRings = null;
            MonoSingleton<RingGenerator>.Instance.GenerateRings();
            SetLayers(false);
            MonoSingleton<AudioManager>.Instance.PlaySound("Sounds/place", 3.6f);
        }
        else
        {
            // Selecting stays true until the 0.4 s tween ends, so grabs during the return are
            // ignored.
            transform.DOMove(_initPosition, .4f).OnComplete(() => Selecting = false);
            MonoSingleton<GameLogic>.Instance.SetSelectedRing(this, false);
        }
        
        // Runs on both outcomes, pairing with the GetPossibleFill call made in OnMouseDown.
        MonoSingleton<GameLogic>.Instance.DisablePossibleFill();
    }
}
