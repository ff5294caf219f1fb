/*
 * Holds the state of the current run in the static curStory: hero, room, depth, steps, gold and
 * turn state. Actions queued with SetNextAction are performed by LoopFunc, which pauses while
 * actionRef is positive. A round goes RoundBegin, then RoundEnd marks it as ending, and LoopFunc
 * finishes it once no round lock remains, notifying room and hero. NextRoom waits until
 * IsActioning is false before advancing depth and starting the next room.
 */
using System.Collections.Generic;
using UnityEngine;

public class Story
{
    public static Story curStory = new Story();

    public Hero hero;
    public Room room = new Room();

    public int depth = 1;           // 第几关
    public bool dontSave = false;

    // 步数
    public ProgressValue step;


    private Queue<ActionBase> _nextAction = new Queue<ActionBase>();

    private int cnt = 1;
    // 宝箱次数
    public int boosTimes;
    /// <summary>
    /// Die count that PageDie uses as the key for the revive price.
    /// </summary>
    public int dieTimes;
    // 本房间
    public bool gameShopNeedRefresh;
    public bool hasBoss;

    public Story()
    {
    }
    
    /// <summary>
    /// Write-only: adds steps and plays a sound, unless step.HasMax is true or the value is not
    /// positive.
    /// </summary>
    public int StepAdd
    {
        set
        {
            if (step.HasMax) return;
            if (value <= 0) return;
            step.Value += value;
            AudioManager.PlayEffect("music/UI_TurnBack"); 
        }
    }
    
    /// <summary>
    /// Write-only: subtracts steps and notifies the game page; non-positive values are ignored.
    /// </summary>
    public int StepSub
    {
        set
        {
            if (value <= 0) return;
            step.Value -= value;
            App.Instance.pageGame.OnStepSub();
        }
    }

    /// <summary>
    /// Writing _gold directly skips the clamp in gold.
    /// </summary>
    [HideInInspector] public int _gold = 0;

    public int gold
    {
        get { return _gold; }
        // Negative results clamp to 0: 5 gold minus 8 leaves 0.
        set
        {
            _gold = value;
            if (_gold < 0) _gold = 0;
        }
    }

    /// <summary>
    /// Only depth, hero, steps and gold are set here; the per-run counters are reset in Begin.
    /// </summary>
    public static void NewStory(int heroId)
    {
        curStory.depth = 1;
        curStory.hero = Hero.Create(heroId);
        curStory.step.Init = CommonUtil.InitStep;
        curStory.gold = CommonUtil.InitGold;
    }
    
    public static void ReStory()
    {
        DataModel.Instance.ReadStory();
    }
    
    public void Save()
    {
        // A one-time run of a locked hero is not saved, so it cannot be continued.
        if (dontSave) return;
        DataModel.Instance.SaveStory();
    }

    public static bool HasSave()
    {
        return DataModel.Instance.HasSaveStory();
    }
    
    public void Begin() 
    {
        PlayBGM();
        boosTimes = 0;
        dieTimes = 0;
        hasBoss = false;
        gameShopNeedRefresh = false;
        App.Instance.EnableTouch();
        App.Instance.pageGameShop.hasInitList = false;
        Ads.ShowAds(Ads.AdsType.banner);
        // Loads a rewarded video ahead of time so PageDie can offer an ad revive.
        if (!Ads.IsLoad(Ads.AdsType.rewardVideo))
        {
            Ads.RequestAds(Ads.AdsType.rewardVideo);
        }
    }

    public static void PlayBGM()
    {
        AudioManager.PlayBGM("music/bgm2");
    }

    public void End()
    {
        // Removes the banner shown in Begin.
        Ads.DestoryAds(Ads.AdsType.banner);
    }

    /// <summary>
    /// 进入下个房间
    /// </summary>
    public void NextRoom()
    {
        App.Instance.DisableTouch();
        room.OnNextRoom();
        int tid = -1;
        // Polls every 0.1 s (repeat -1) until no action or round is in progress, then removes
        // itself; tid is captured by the lambda so it must be declared before the call.
        tid = TimerUtil.SetTimeOut(0.1f, (dt) =>
        {
            if (curStory.IsActioning) return;
            TimerUtil.RemoveTimeOut(tid);
            // A dead hero stops the move to the next room.
            if (curStory.hero.IsDead) return;
            App.Instance.pageScene.OnNextRoom();
            TimerUtil.SetTimeOut(App.Instance.pageScene.nextRoomTime + 1.0f, (dt1) =>
            {
                curStory.hero.OnNextRoom();
                room.Clear();
                App.Instance.pageGameShop.hasInitList = false;
                gameShopNeedRefresh = false;
                hasBoss = false;
                depth++;
                room.RoomBegin();
            });
        }, -1);
    }

    /// <summary>
    /// 下个行为对象
    /// </summary>
    /// <param name="action"></param>
    public void SetNextAction(ActionBase action)
    {
        _nextAction.Enqueue(action);
    }

    public ActionBase GetAction()
    {
        if (_nextAction.Count > 0) return _nextAction.Dequeue();
        return null;
    }

    public bool IsActioning
    {
        // True while any action or round lock is held, or while a round is running or ending;
        // NextRoom waits on this.
        get { return actionRef > 0 || roundDelayRef > 0 || isRounding || isRoundEnding; }
    }
    /// <summary>
    /// Incremented by LockAction and LockRound; a lock that is never released keeps LoopFunc and
    /// NextRoom waiting.
    /// </summary>
    private int actionRef = 0;
    /// <summary>
    /// 锁行为
    /// </summary>
    public void LockAction()
    {
        actionRef += 1;
    }

    /// <summary>
    /// 释放行为
    /// </summary>
    public void UnLockAction()
    {
        actionRef -= 1;
    }

    public void LoopFunc(float dt)
    {
        // Nothing runs while an action lock is held; queued actions wait for a later call.
        if (actionRef > 0) return;
        var action = GetAction();
        while (action != null)
        {
            ActionResult result = action.Perform();
            // A failed action has already been dequeued, so it is dropped; the rest of the queue
            // and the round-end check wait for the next call.
            if (!result.succeeded) return;
            // An alternative replaces the action and is performed at once, before any cost is
            // counted.
            if (result.alternative != null)
            {
                action = result.alternative;
                continue;
            }
            int cost = result.cost;
            // A positive cost spends steps and advances hero cooldowns by one.
            if (cost > 0)
            {
                StepSub = cost;
                curStory.hero.OnCd(1);
            }
            action = GetAction();
        }
        //自动释放
        if (isRoundEnding)
        {
            // The round finishes only after every LockRound has been released.
            if (roundDelayRef <= 0)
            {
                OnRoundEndFinish();
            }
        }
    }


    private bool isRounding = false;

    /// <summary>
    /// 是否正在回合中
    /// </summary>
    public bool IsRounding
    {
        get { return isRounding; }
    }

    private bool isRoundEnding = false;

    /// <summary>
    /// 是否回合结束中
    /// </summary>
    public bool IsRoundEnding
    {
        get { return isRoundEnding; }
    }

    private int roundDelayRef = 0;

    /// <summary>
    /// 开始回合
    /// </summary>
    public void RoundBegin()
    {
        isRounding = true;
        isRoundEnding = false;
        room.OnRoundBegin();
        hero.OnRoundBegin();
        // Clears round locks but leaves actionRef unchanged.
        roundDelayRef = 0;
    }

    /// <summary>
    /// 锁住回合结束
    /// </summary>
    public void LockRound()
    {
        // Also takes an action lock, so UnLockRound must be called to release both.
        roundDelayRef += 1;
        LockAction();
    }

    /// <summary>
    /// 释放回合结束
    /// </summary>
    public void UnLockRound()
    {
        roundDelayRef -= 1;
        UnLockAction();
    }

    /// <summary>
    /// 回合结束
    /// </summary>
    /// <param name="needOperate">需要进行回合结束相关的操作</param>
    public void RoundEnd(bool needOperate = true)
    {
        // With needOperate false the round closes without OnRoundEndFinish, so room and hero get
        // no round-end call.
        if (needOperate)
        {
            isRounding = false;
            isRoundEnding = true;
        }
        else
        {
            isRounding = false;
            isRoundEnding = false;
        }
    }

    private void OnRoundEndFinish()
    {
        isRounding = false;
        isRoundEnding = false;
        room.OnRoundEnd();
        hero.OnRoundEnd();
    }
}
