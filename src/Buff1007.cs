/*
 * Raises the host's minimum attack by param[0] and maximum attack by param[1] for param[2] full
 * rounds, then removes itself from the host.
 */
using UnityEngine;
public class Buff1007 : Buff
{
    int roundCnt = 0;
    /// <summary>
    /// Stays false until the first round begins, so a round end arriving before that is not
    /// counted; it is never set back to false afterwards.
    /// </summary>
    bool roundActive = false;

    public Buff1007(int buffId) : base(buffId)
    {

    }

    public override void Init()
    {
        base.Init();
        roundCnt = this.config.param[2];
        roundActive = false;
    }

    public override void OnRoundBegin()
    {
        base.OnRoundBegin();
        roundActive = true;
    }

    public override void OnRoundEnd()
    {
        base.OnRoundEnd();
        if (roundActive == false)
        {
            return;
        }
        roundCnt--;
        // With param[2] = 2, two begin/end pairs take the count to 0 and the buff removes itself.
        if (roundCnt <= 0)
        {
            host.RemoveBuff(this);
        }
    }

    public override int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        if (changeType == ActorAttributeChangeType.eAttackMin)
        {
            return config.param[0];
        }
        else if (changeType == ActorAttributeChangeType.eAttackMax)
        {
            return config.param[1];
        }
        return base.GetAttributeChangeValue(changeType);
    }
}
