/*
 * Builds the in-game shop inside this process and reads its stock straight from its buttons. This
 * checks which skills it offers and what its slot entries cost as the hero's state changes. It
 * changes Story.curStory, so it is in the "Game state" collection and replaces the story at the
 * end.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Game state")]
public class ShopLevelDieRulesTests
{
    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>The in-game shop with the children its code looks up, as the scene holds them.</summary>
    static PageGameShop Shop()
    {
        var shop = new GameObject("PageGameShop").AddComponent<PageGameShop>();
        shop.gameObject.SetActive(false);
        var t = shop.transform;
        shop.listNode = new GameObject("listNode");
        shop.AdsNode = new GameObject("AdsNode");
        shop.goldText = Add<Text>("goldText", t);
        shop.reviveText = Add<Text>("reviveText", t);
        shop.desc = Add<Text>("desc", t);
        shop.goldIcon = Add<RawImage>("goldIcon", t);
        shop.goldIcon.texture = Resources.Load<Texture>("gold");
        shop.reviveIcon = Add<RawImage>("reviveIcon", t);
        shop.reviveIcon.texture = Resources.Load<Texture>("revive");
        shop.skillSlot = Resources.Load<Texture>("skillSlot");
        // Each button's children are added in this order (selected, icon, frame, price, coin)
        // because Stock reads them by index 1, 3 and 4.
        shop.buttons = Enumerable.Range(0, 6).Select(i =>
        {
            var b = Add<Button>("item" + i, t);
            Add<Image>("selected", b.transform);
            Add<RawImage>("icon", b.transform);
            new GameObject("frame").transform.SetParent(b.transform);
            Add<Text>("price", b.transform);
            Add<RawImage>("coin", b.transform);
            return b;
        }).ToArray();
        return shop;
    }

    /// <summary>Each entry as (skill id or 0 for a slot, price, paid in gold).</summary>
    static (int id, int price, bool gold)[] Stock(PageGameShop shop)
    {
        // Clearing hasInitList lets Open build the list again, so each call reflects the hero's
        // current state.
        shop.hasInitList = false;
        shop.Open();
        return shop.buttons.Select(b =>
        {
            string icon = b.transform.GetChild(1).GetComponent<RawImage>().texture.name;
            // An icon whose name has no "skill_" is a slot and gets id 0; otherwise the text after
            // "skill_" is parsed as the id.
            int id = icon.Contains("skill_") ? int.Parse(icon.Substring(icon.IndexOf("skill_") + 6)) : 0;
            return (id, int.Parse(b.transform.GetChild(3).GetComponent<Text>().text),
                b.transform.GetChild(4).GetComponent<RawImage>().texture == shop.goldIcon.texture);
        }).ToArray();
    }

    static bool Prop(int id) => id >= 30000 && id < 40000;
    static bool HeroSkill(int id) => id >= 20000 && id < 30000;

    /// <summary>
    /// Every entry must be paid in gold at its GameInShopConfig price. The first props entries must
    /// be props and the rest hero skills, no id may repeat, and 20002 and 20003 are never offered.
    /// When notOwned is given, the hero skills must be exactly those ids, in that order.
    /// </summary>
    static void AssertSkills((int id, int price, bool gold)[] entries, int props, params int[] notOwned)
    {
        Assert.All(entries, e => Assert.Equal((GameInShopConfig.Get(e.id).price, true), (e.price, e.gold)));
        Assert.All(entries.Take(props), e => Assert.True(Prop(e.id)));
        Assert.All(entries.Skip(props), e => Assert.True(HeroSkill(e.id)));
        Assert.Equal(entries.Length, entries.Select(e => e.id).Distinct().Count());
        Assert.DoesNotContain(entries, e => e.id == 20002 || e.id == 20003);
        if (notOwned.Length > 0) Assert.Equal(notOwned, entries.Skip(props).Select(e => e.id));
    }

    /// <summary>
    /// With the starting slots, the shop holds two props, two hero skills and two slot entries, one
    /// for gold and one for revive coins: 30 and 3 at first, 80 and 8 after two bought slots. With
    /// 8 slots open there are no slot entries, and three of the six skills are props.
    /// </summary>
    [Fact]
    public void StockLeavesOutOwnedSkillsAndPricesSlotsByPurchases()
    {
        GameState.Load();
        Story.NewStory(1001);
        Hero hero = Story.curStory.hero;
        var shop = Shop();

        var stock = Stock(shop);
        AssertSkills(stock.Take(4).ToArray(), 2);
        Assert.Equal(new[] { (0, 30, true), (0, 3, false) }, stock.Skip(4));

        hero.buySlotNum = 2;
        Assert.Equal(new[] { (0, 80, true), (0, 8, false) }, Stock(shop).Skip(4));

        hero.openedSkillSlotNum = 8;
        AssertSkills(Stock(shop), 3);

        // Thirty hero skills (20002 to 20019 and 20201 to 20212) go on room cells seven to a row,
        // from (0,0) to (1,4). The test then expects 20001 as the only hero skill offered, with
        // props filling the other places.
        var others = Enumerable.Range(20002, 18).Concat(Enumerable.Range(20201, 12)).ToArray();
        for (int i = 0; i < others.Length; i++)
        {
            Story.curStory.room.GetCell(i % 7, i / 7).skill = SkillFactory.Create(others[i]);
        }
        AssertSkills(Stock(shop), 5, 20001);
        hero.openedSkillSlotNum = 3;
        stock = Stock(shop);
        AssertSkills(stock.Take(4).ToArray(), 3, 20001);
        Assert.Equal(new[] { (0, 80, true), (0, 8, false) }, stock.Skip(4));
        Story.curStory = new Story();
    }
}
