/*
 * On Init, scales the host with the story's boosTimes: max and current blood rise by param[0],
 * minimum attack by param[1] and maximum attack by param[2], each multiplied by boosTimes.
 */
using UnityEngine;

public class MonstorSkill10026 : MonstorSkill
{
    public MonstorSkill10026(int id) : base(id)
    {

    }

    public override void Init()
    {
        base.Init();
        monstor.bloodMaxValue += config.param[0] * Story.curStory.boosTimes;
        monstor.bloodValue += config.param[0] * Story.curStory.boosTimes;
        monstor.attackMin += config.param[1] * Story.curStory.boosTimes;
        monstor.attackMax += config.param[2] * Story.curStory.boosTimes;
    }
}
