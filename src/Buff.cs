/*
 * Attaches a status effect to an Actor, the host, and passes the host's game events on to it. The
 * config row is loaded by id when the buff is built. The host must be set before Init, because
 * Init shows the first configured effect at a monster host's cell. The move and cell hooks hide,
 * move, replay or stop that effect, and dying or removal hands it back. The subclasses add a blood
 * loss on each round end, or disable a monster host until it is hit.
 */
using UnityEngine;

public class Buff
{
    public Actor host;

    protected BuffConfigRow _config;

    protected int _id;
    /// <summary>
    /// Only the id and config are set here; host stays unset until the caller assigns it, and Init
    /// and AddEffect read it.
    /// </summary>
    public Buff(int buffId)
    {
        _id = buffId;
        _config = BuffConfig.Get(_id);
    }

    public BuffConfigRow config
    {
        set
        {
            _config = value;
        }
        get
        {
            return _config;
        }
    }
    public int id { get { return _id; } }

    protected EffectBase effect;
    public virtual void Init()
    {
        AddEffect();
    }
    /// <summary>
    /// Only the first entry of config.effects is shown, and only for Monstor hosts, placed at the
    /// monster's cell; for other hosts effect stays null and every effect hook below does nothing.
    /// </summary>
    protected virtual void AddEffect() 
    {
        if (config.effects.Length <= 0)
        {
            return;
        }
        Monstor tgt = host as Monstor;
        if (tgt == null)
        {
            return;
        }
        effect = EffectFactory.Create(config.effects[0]);
        effect.position = tgt.cell.position;
        effect.Play();
    }
    /// <summary>
    /// The effect is hidden while the host's move animation runs; OnMoveEnd shows it again at the
    /// destination so it follows the monster.
    /// </summary>
    public virtual void OnMoveBegin(Vector3 from, Vector3 to, float timeLen)
    {
        if (effect != null)
        {
            effect.gameObject.SetActive(false);
        }
    }
    public virtual void OnMoveEnd(Vector3 from, Vector3 to, float timeLen)
    {
        if (effect != null)
        {
            effect.gameObject.SetActive(true);
            effect.position = to;
        }
    }
    public virtual void OnOpenCell(Cell openedCell)
    {
        if (effect != null)
        {
            effect.Play();
        }
    }
    public virtual void OnCloseCell()
    {
        if (effect != null)
        {
            effect.Stop();
        }
    }
    public virtual void OnNextRoom()
    {

    }
    public virtual void OnRoundBegin()
    {
    }
    public virtual void OnRoundEnd()
    {
    }
    public virtual void OnAttackToBegin(Actor attackTo)
    {
    }
    public virtual void OnAttackToEnd(Actor attackTo)
    {
    }
    public virtual void OnAttackFromBegin(Actor attackFrom)
    {
    }
    public virtual void OnAttackFromEnd(Actor attackFrom)
    {
    }
    public virtual int GetAttributeChangeValue(ActorAttributeChangeType changeType)
    {
        return 0;
    }
    public virtual void OnAttributeConsume(ActorAttributeChangeType changeType, ref int val)
    {
    }
    public virtual void OnDie(Actor from)
    {
        BackEffect();
    }
    public virtual void OnKill(Actor to)
    {
    }
    public virtual void OnRemove()
    {
        BackEffect();
    }
    /// <summary>
    /// Nulling effect after handing it back makes a second call, such as OnDie followed by
    /// OnRemove, do nothing.
    /// </summary>
    protected virtual void BackEffect()
    {
        if (effect == null)
        {
            return;
        }
        effect.Back();
        effect = null;
    }
}
//异常状态buff(流血，恐惧。。。)
public class Buff1001 : Buff  //异常状态buff
{
    /// <summary>
    /// roundCnt counts the ticks left; roundActive stays false until the first OnRoundBegin after
    /// Init, so a buff added mid-round skips that round's end.
    /// </summary>
    private int roundCnt;
    private bool roundActive;
    public Buff1001(int buffId) : base(buffId)
    {
    }
    public override void Init()
    {
        base.Init();
        roundCnt = config.param[1];
        roundActive = false;
    }
    public override void OnRoundBegin()
    {
        base.OnRoundBegin();
        roundActive = true;
    }
    /// <summary>
    /// With param[0] = 3 and param[1] = 2, the next two round ends after a round begins each take 3
    /// blood, then roundCnt reaches 0 and the buff removes itself. OnDie is called from here only
    /// for Monstor hosts, with the story's hero as the killer.
    /// </summary>
    public override void OnRoundEnd()
    {
        base.OnRoundEnd();
        if (!roundActive)
        {
            return;
        }
        host.attackTempOnceType = AttackType.eMagic;
        host.bloodValue -= config.param[0];
        Monstor mst = host as Monstor;
        if (host.IsDead && mst != null)
        {
            host.OnDie(Story.curStory.hero);
        }
        roundCnt--;
        if (roundCnt <= 0)
        {
            host.RemoveBuff(this);
        }
    }
}

//冷风buff(冰冻)
public class Buff1002 : Buff
{
    public Buff1002(int buffId) : base(buffId)
    {
    }
    /// <summary>
    /// The host is cast to Monstor and disabled until the first attack it receives ends.
    /// OnAttackFromEnd then removes the buff, and OnRemove enables the host again.
    /// </summary>
    public override void Init()
    {
        base.Init();
        Monstor tgt = host as Monstor;
        tgt.Disable();
    }
    public override void OnAttackFromEnd(Actor attackFrom)
    {
        base.OnAttackFromEnd(attackFrom);
        host.RemoveBuff(this);
    }
    public override void OnRemove()
    {
        base.OnRemove();
        Monstor tgt = host as Monstor;
        tgt.Enable();
    }
}

//墨汁buff:沉默
public class Buff1003 : Buff 
{
    public Buff1003(int buffId) : base(buffId)
    {
    }
    public override void Init()
    {
        base.Init();
        Monstor tgt = host as Monstor;
        tgt.Disable();
    }
    public override void OnAttackFromEnd(Actor attackFrom)
    {
        base.OnAttackFromEnd(attackFrom);
        host.RemoveBuff(this);
    }
    public override void OnRemove()
    {
        base.OnRemove();
        Monstor tgt = host as Monstor;
        tgt.Enable();
    }
}
