/*******************************************************************
 * Desc : Change localScale by using lerp.
 *        Before change scale to whatever you want,
 *        call playAnim to start change scale.
 *********************************************************************/
using UnityEngine;

public class SquashAndStretch : MonoBehaviour {

    // 변수의 선언순서와 Inspector에서 보이는 순서가 같기 때문에 실허 스케일을 아래쪽에 선언하였음.
    public const int UP_DOWN_SIDE = 1;
    public const int RIGHT_LEFT_SIDE = 2;

    /// <summary>
    /// A phase ends once the scale is closer than this to its target.
    /// </summary>
    private const float NEAR = 0.03f;

    public Transform targetTrans;
    public AnimState animState = AnimState.NONE;

    // Speed of toggle between two scale
    public float animSpeed = 28f;

    public Vector2 squash = new Vector2(0.6f, 1.6f);
    public Vector2 stretch = new Vector2(1f, 1f);

    private int whichSide;

    /// <summary>
    /// Each frame runs one phase: SQUASH eases to the squash shape, STRETCH then eases to stretch,
    /// and NONE follows once the scale snaps to one.
    /// </summary>
    void Update() {
        switch (animState) {
        case AnimState.SQUASH:
            playSquashAnim();
            break;
        case AnimState.STRETCH:
            playStretchAnim();
            break;
        case AnimState.NONE:
            return;
        }
    }

    private void playSquashAnim() {

        switch (whichSide) {
        case UP_DOWN_SIDE:
            // Axes are swapped for vertical hits, so the default (0.6, 1.6) becomes (1.6, 0.6),
            // wide and flat.
            Vector2 reverseSquash = new Vector2(squash.y, squash.x);
            // Each frame closes a fixed fraction of the remaining gap, about 0.47 at 60 fps with
            // speed 28. The approach is exponential, so NEAR is what ends it.
            targetTrans.localScale = Vector2.Lerp(targetTrans.localScale, reverseSquash, Time.deltaTime * animSpeed);
            if (Vector2.Distance(targetTrans.localScale, reverseSquash) < NEAR) {
                animState = AnimState.STRETCH;
            }
            break;
            
        case RIGHT_LEFT_SIDE:
            targetTrans.localScale = Vector2.Lerp(targetTrans.localScale, squash, Time.deltaTime * animSpeed);
            if (Vector2.Distance(targetTrans.localScale, squash) < NEAR) {
                animState = AnimState.STRETCH;
            }
            break;
        }
    }

    private void playStretchAnim() {
        targetTrans.localScale = Vector2.Lerp(targetTrans.localScale, stretch, Time.deltaTime * animSpeed);
        if (Vector2.Distance(targetTrans.localScale, stretch) < NEAR) {
            animState = AnimState.NONE;
            // Scale snaps to one rather than to stretch, so a stretch other than (1, 1) is only
            // passed through.
            targetTrans.localScale = Vector2.one;
        }
    }

    /// <summary>
    /// Calling this mid-animation starts a new squash from the current scale.
    /// </summary>
    public void playAnim(int whichSide) {
        animState = AnimState.SQUASH;
        this.whichSide = whichSide;
    }
}
