/*
 * Does nothing but remove itself from its host after param[0] full rounds, counting only round
 * ends that follow a round begin.
 */
using UnityEngine;
public class Buff1008 : Buff
{
    int roundCnt = 0;
    bool roundActive = false;
    public Buff1008(int buffId) : base(buffId)
    {

    }

    public override void Init()
    {
        base.Init();

        roundCnt = this.config.param[0];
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
        // A configured count of 0 or less still waits for one counted round end before removal.
        roundCnt--;
        if (roundCnt <= 0)
        {
            host.RemoveBuff(this);
        }
    }
}
