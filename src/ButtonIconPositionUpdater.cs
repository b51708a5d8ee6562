/*
 * Shifts an object by a fixed offset when a finger goes down and puts it back at the position
 * recorded in Start when the finger lifts, using world or local space as posType chooses.
 */
using UnityEngine;

public enum PosType
{
    World,
    Local
}

public class ButtonIconPositionUpdater : MonoBehaviour {

    public PosType posType;
    public float posXDelta;
    public float posYDelta;

    private Transform thisTrans;
    private Vector2 originPos;

    void Start()
    {
        switch (posType)
        {
            case PosType.World:
                thisTrans = transform;
                originPos = thisTrans.position;
                break;
            case PosType.Local:
                thisTrans = transform;
                originPos = thisTrans.localPosition;
                break;
        }
    }

    /// <summary>
    /// The offset is added to the current position, so two presses without a release shift the
    /// object twice. Assigning a Vector2 sets z to 0.
    /// </summary>
    public void fingerDown()
    {
        switch (posType)
        {
            case PosType.World:
                thisTrans.position = new Vector2(thisTrans.position.x + posXDelta, thisTrans.position.y + posYDelta);
                break;
            case PosType.Local:
                thisTrans.localPosition = new Vector2(thisTrans.localPosition.x + posXDelta, thisTrans.localPosition.y + posYDelta);
                break;
        }
    }

    /// <summary>
    /// Restores the position saved in Start rather than subtracting the offset. For example, with
    /// an origin of (0, 0) and an offset of (0, -5), a press gives (0, -5) and a release gives (0,
    /// 0).
    /// </summary>
    public void fingerUp()
    {
        switch (posType)
        {
            case PosType.World:
                thisTrans.position = originPos;
                break;
            case PosType.Local:
                thisTrans.localPosition = originPos;
                break;
        }
    }
}
