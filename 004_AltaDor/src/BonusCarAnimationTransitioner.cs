//--------------------------------------------------------
// Handles the animations transition in the bonus character
//--------------------------------------------------------
using UnityEngine;

public class BonusCarAnimationTransitioner : AnimationTransitioner {

    void Start () {
        //Get the shake effect from the parent
        shake = transform.parent.GetComponent<ShakeEffect>();
    }

    // Handles the hit logic
    public override void ResponseOfOpponentHit(int hit)
    {
        shake.StartShaking(0.11f, 0.2f);
    }

    // Handles the death logic
    public override void ResponseOfOpponentHitOrDeath(int hit)
    {
        shake.StartShaking(0.11f, 0.2f);
    }

}
