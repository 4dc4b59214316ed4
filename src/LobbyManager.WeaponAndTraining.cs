/*
 * Draws the lobby's immediate-mode side panels: a weapon attribute panel with stat bars and buy,
 * unlock or equip controls, a shop panel, and a training panel that lists stages. Each method
 * rebuilds its layout from the screen size on every call and handles clicks in the same pass. The
 * weapon panel reads ownership for CurrentSlot from UserData; on purchase it starts a
 * NetworkCoroutines request and spends currency locally. The training panel keeps selectedTab,
 * SelectedRow and SelectedSkill as shared state and passes the chosen stage to DrawUpgradePanel.
 */
using System;
using UnityEngine;

public partial class LobbyManager : MonoBehaviour
{
    void DrawWeaponPanel(GameData.WeaponInfo weapon, bool locked = false)
    {
        // The caller's tint is saved here so it can be restored on both exits, including the early
        // return in the locked branch.
        Color prevColor = GUI.color;

        // Layout is in screen fractions. With unit at 10% of the height, the panel starts 73%
        // across and 25% down, and is 20% of the width by 48% of the height.
        float unit = Screen.height * 0.1f;
        Rect panel = new Rect(Screen.width * 0.73f, unit * 2.5f,
            Screen.width * 0.2f, unit * 4.8f);

        // The header sits directly above the panel, so its top is panel.y minus a tenth of the
        // panel height.
        Rect header = new Rect(panel.x,
            panel.y - panel.height * 0.1f,
            panel.width, panel.height * 0.1f);
        DrawTintedBox(header, Color.black);
        GUI.Label(header, " Attribute", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

        GUI.color = new Color(0f, 0f, 0f, 0.3f);
        // The backdrop is drawn 1.1 times the panel height so it also covers the remaining-time
        // label placed at 0.96 of the height.
        GUI.DrawTexture(new Rect(panel.x, panel.y,
            panel.width, panel.height * 1.1f), m_imgList[1]);

        Rect levelRect = new Rect(panel.xMax - panel.width * 0.15f,
            panel.y,
            panel.width * 0.15f, panel.height * 0.08f);
        GUI.color = new Color(1f, 1f, 1f, 0.9f);
        GUI.Label(levelRect, "Lv." + weapon.level.ToString(), GameHolder.inst.GetSkin().GetStyle("Text8Middle"));

        Rect nameRect = new Rect(panel.x,
            panel.y + panel.height * 0.07f,
            panel.width, panel.height * 0.08f);
        GUI.color = new Color(1f, 1f, 1f, 0.9f);
        GUI.Label(nameRect, weapon.Name, GameHolder.inst.GetSkin().GetStyle("Text16"));

        GUI.DrawTexture(new Rect(panel.x + panel.width * 0.18f,
            panel.y + panel.height * 0.15f,
            panel.width * 0.6f, panel.height * 0.2f), weapon.Icon);

        // This is a template row. Each stat row copies its x and size and moves down by its own
        // index.
        Rect rowBase = new Rect(panel.x + panel.width * 0.18f,
            panel.y + panel.height * 0.2f,
            panel.width * 0.8f, panel.height * 0.08f);

        for (int i = 0; i < 6; i++)
        {
            // A null stat skips its row entirely. Row y is computed from i, so the skipped slot
            // leaves a gap rather than pulling later rows up.
            var stat = UserData.Instance.GetCharStat(i);
            if (stat == null)
                continue;

            // These defaults serve case 0 through the default branch, so row 0 shows "DAMAGE" with
            // weapon.Power.
            string statName = "DAMAGE";
            int statValue = 0;
            float ratio = 0f;

            switch (i)
            {
                case 1:
                    statName = "ACCURACY";
                    statValue = weapon.Attack;
                    // The bar fill is the value read as a percentage: an Attack of 45 gives a
                    // ratio of 0.45, so 45% of the bar is filled.
                    ratio = (float)statValue / 100f;
                    break;
                case 2:
                    statName = "REFIRE";
                    statValue = weapon.Cost;
                    ratio = (float)statValue / 100f;
                    break;
                case 3:
                    statName = "RECOIL";
                    statValue = weapon.Durability;
                    ratio = (float)statValue / 100f;
                    break;
                case 4:
                    statName = "WEIGHT";
                    statValue = weapon.Cooldown;
                    ratio = (float)statValue / 100f;
                    break;
                case 5:
                    statName = "AMMO";
                    statValue = weapon.Range;
                    ratio = (float)statValue / 100f;
                    break;
                default:
                    statValue = weapon.Power;
                    ratio = (float)statValue / 100f;
                    break;
            }

            GUI.color = new Color(1f, 1f, 1f, 0.8f);

            // Rows start two steps below the template with 10% spacing. Row 0 sits 2.2 row heights
            // below rowBase.y, and row 3 sits 5.5.
            Rect rowRect = new Rect(rowBase.x,
                rowBase.y + (i + 2) * rowBase.height * 1.1f,
                rowBase.width, rowBase.height);
            GUI.Label(rowRect, statName, GameHolder.inst.GetSkin().GetStyle("Text8"));

            float bonus = 0f;
            Rect valueRect = new Rect(rowRect.x + rowRect.width * 0.72f,
                 rowRect.y, rowRect.width, rowRect.height);

            // Rows 0 to 4 get a numeric value and a bar. Row 5 instead shows a "value/Weight" text
            // further down.
            if (i < 5)
            {
                GUI.Label(valueRect, statValue.ToString(), GameHolder.inst.GetSkin().GetStyle("Text8"));

                // The "+5" bonus only applies to row 1. It appears in slot 1 when Rarity is 3, and
                // in slot 2 when Rarity is 1. The orange tint is left set until the reset below.
                switch (CurrentSlot)
                {
                    case 1:
                        if (weapon.Rarity == 3 &&
                            i == 1)
                        {
                            bonus = 0.05f;
                            GUI.color = new Color(1f, 0.5f, 0f, 1f);
                            GUI.Label(new Rect(valueRect.x + valueRect.width * 0.1f,
                                valueRect.y, valueRect.width, valueRect.height),
                                "(+5)", GameHolder.inst.GetSkin().GetStyle("Text8"));
                        }
                        break;
                    case 2:
                        if (weapon.Rarity == 1 &&
                            i == 1)
                        {
                            bonus = 0.05f;
                            GUI.color = new Color(1f, 0.5f, 0f, 1f);
                            GUI.Label(new Rect(valueRect.x + valueRect.width * 0.1f,
                                valueRect.y, valueRect.width, valueRect.height),
                                "(+5)", GameHolder.inst.GetSkin().GetStyle("Text8"));
                        }
                        break;
                }
            }

            // This resets the tint to white but keeps the caller's alpha, undoing the orange bonus
            // colour before the bar is drawn.
            GUI.color = new Color(1f, 1f, 1f, prevColor.a);
            Rect barRect = new Rect(rowRect.x,
                rowRect.y + rowRect.height * 0.82f,
                rowRect.width * 0.82f, rowRect.height * 0.2f);

            if (i < 5)
            {
                DrawTintedBox(barRect, new Color(0f, 0f, 0f, 0.5f));

                // The group clips the full-width white box to ratio times the bar width. That
                // clipping is what draws the partial fill.
                GUI.BeginGroup(new Rect(barRect.x, barRect.y,
                    barRect.width * ratio, barRect.height));
                DrawTintedBox(new Rect(0f, 0f, barRect.width, barRect.height), new Color(1f, 1f, 1f, 0.8f));
                GUI.EndGroup();

                // The bonus segment starts where the fill ends and is 5% of the bar wide.
                if (bonus > 0)
                    DrawTintedBox(new Rect(barRect.x + barRect.width * ratio,
                        barRect.y,
                        barRect.width * bonus, barRect.height), new Color(1f, 0.5f, 0f, 0.8f));
            }
            else
            {
                // For the AMMO row, statValue holds weapon.Range, so the text reads Range/Weight,
                // e.g. "30/90".
                string ammoText = statValue.ToString() + "/" + weapon.Weight.ToString();
                GUI.Label(new Rect(rowRect.x + rowRect.width * 0.25f, rowRect.y, rowRect.width, rowRect.height),
                    ammoText, GameHolder.inst.GetSkin().GetStyle("Text8"));
            }
        }

        // State 0 means no status record exists for this slot and weapon, which leads to the buy
        // flow below. The record's state replaces it when one is found.
        int state = 0;
        string buttonText = "Buy";
        UserData.StatusEffect nodeAt = UserData.Instance.GetStatusEffect(CurrentSlot, weapon.Id);
        if (nodeAt != null)
        {
            state = nodeAt.state;
            switch (state)
            {
                // State 1 shows Equip plus the formatted remaining duration under the panel. State
                // 2 shows Equip with no time. Any other state keeps "Buy", and then matches no
                // case in the switch below, so no button is drawn.
                case 1:
                    buttonText = "Equip";

                    Rect timeRect = new Rect(panel.x, panel.y + panel.height * 0.96f,
                        panel.width, panel.height * 0.13f);

                    string timeText = FormatDuration(nodeAt.Duration);
                    GUI.Label(timeRect, timeText, GameHolder.inst.GetSkin().GetStyle("Text16"));
                    break;
                case 2:
                    buttonText = "Equip";
                    break;
            }
        }

        Rect buttonRect = new Rect(panel.x, panel.y + panel.height * 1.15f,
                panel.width, panel.height * 0.13f);
        // The duration tabs split the panel width into three equal parts along this strip.
        Rect optionRect = new Rect(panel.x, panel.y + panel.height * 0.97f,
            panel.width / 3, panel.height * 0.13f);

        if (locked)
        {
            // Unlocking costs ten gems per required level, so a level-3 weapon costs 30 gems.
            int unlockCost = weapon.level * 10;
            bool canAfford = true;
            if (UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GEM) < unlockCost)
                canAfford = false;

            GUI.color = Color.red;
            GUI.Label(new Rect(optionRect.x, optionRect.y - optionRect.height * 0.2f, buttonRect.width, optionRect.height),
                "Required Level: " + weapon.level.ToString(), GameHolder.inst.GetSkin().GetStyle("Text8Middle"));
            // A click requests one day (86400 seconds) of the item and charges currency type 1,
            // the same type as the GEM check above. It then calls OnGetDayPass.
            if (DrawUnlockRow(buttonRect, unlockCost.ToString(), 1, Color.white, canAfford))
            {
                    StartCoroutine(NetworkCoroutines.inst.RequestBuyItem(CurrentSlot, weapon.Id, 60 * 60 * 24));
                    SpendCurrency(1, unlockCost);
                    OnGetDayPass(weapon);
            }

            // Returning here skips the duration tabs and the buy or equip controls for locked
            // weapons.
            GUI.color = prevColor;
            return;
        }

        switch (state)
        {
            case 0:
                string durationText = "1 Day";
                for (int option = 0; option < 3; option++)
                {
                    switch (option)
                    {
                        case 1: durationText = "7 Day"; break;
                        case 2: durationText = "30 Day"; break;
                    }

                    // Tab n starts n thirds across the strip. The selected tab gets an orange
                    // 2-pixel top line, and the others get a faint one.
                    Rect tabRect = new Rect(optionRect.x + optionRect.width * option,
                        optionRect.y, optionRect.width, optionRect.height * 0.9f);
                    if (option == SelectedDurationIndex)
                        DrawTintedBox(new Rect(tabRect.x, tabRect.y, tabRect.width, 2), new Color(1f, 0.5f, 0f, 0.8f));
                    else
                        DrawTintedBox(new Rect(tabRect.x, tabRect.y, tabRect.width, 2), new Color(0f, 0f, 0f, 0.3f));
                    GUI.Label(tabRect, durationText, GameHolder.inst.GetSkin().GetStyle("Text16"));

                    // An invisible button over the whole tab changes SelectedDurationIndex. The
                    // change shows in the highlight and price on the next pass.
                    if (GUI.Button(new Rect(tabRect.x, tabRect.y, tabRect.width, optionRect.height), string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
                    {
                        SelectedDurationIndex = option;
                    }
                }

                // Index 0 gives 86400 seconds, 1 gives 604800 (7 days), and 2 gives 2592000 (30
                // days). Any other index keeps one day.
                int seconds = 60 * 60 * 24;
                for (int n = 0; n < 3; n++)
                    switch (SelectedDurationIndex)
                    {
                        case 1: seconds = 60 * 60 * 24 * 7; break;
                        case 2: seconds = 60 * 60 * 24 * 30; break;
                    }

                int price = 0;
                int currency = 0;
                bool canAfford = true;
                GameData.WeaponInfo info = GameData.Instance.GetWeaponInfoByOrderIndex(weapon.Id);
                if (info != null)
                {
                    // IsMaxed acts as the currency selector. A value of 0 means gold priced at
                    // MaxLevel; any other value means gems priced at Grade.
                    currency = info.IsMaxed;

                    price = currency == 0 ? info.MaxLevel : info.Grade;
                    // Longer durations are priced at index times four times the base. With a base
                    // of 100, 7 days costs 400 and 30 days costs 800.
                    if (SelectedDurationIndex > 0)
                        price = SelectedDurationIndex * price * 4;

                    // If the info lookup returns null, price and currency stay 0 and canAfford
                    // stays true.
                    if (currency == 0)
                    {
                        if (UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD) < price)
                            canAfford = false;
                    }
                    else
                    {
                        if (UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GEM) < price)
                            canAfford = false;
                    }
                }

                if (DrawBuyRow(buttonRect, price.ToString(), currency, Color.white, canAfford))
                {
                    // The currency is deducted locally right after the request coroutine starts,
                    // without waiting for it to finish.
                    StartCoroutine(NetworkCoroutines.inst.RequestBuyItem(CurrentSlot, weapon.Id, seconds));
                    SpendCurrency(currency, price);
                }

                break;
            case 1:
            case 2:
                // Because of short-circuiting, the equip button is only drawn when the record's
                // Amount is 0. Otherwise nothing is drawn in this area.
                if (nodeAt.Amount == 0 && DrawLabeledButton(buttonRect, buttonText, Color.white, true))
                {
                    RefreshSlot(selectedTab, nodeAt);
                }
                break;
        }

        GUI.color = prevColor;
    }

    void DrawShopPanel(Texture2D image, string title)
    {
        Color prevColor = GUI.color;

        float unit = Screen.height * 0.1f;
        // This uses the same panel rectangle as the weapon panel, so the two occupy the same
        // screen area.
        Rect panel = new Rect(Screen.width * 0.73f, unit * 2.5f,
                                Screen.width * 0.2f, unit * 4.8f);

        GUI.color = new Color(0f, 0f, 0f, 0.3f);
        GUI.DrawTexture(new Rect(panel.x, panel.y,
            panel.width, panel.height * 0.7f), m_imgList[1]);

        Rect titleRect = new Rect(panel.x + panel.width * 0.18f,
            panel.y + panel.height * 0.07f,
            panel.width * 0.6f, panel.height * 0.08f);
        GUI.color = new Color(1f, 1f, 1f, 0.9f);
        GUI.Label(titleRect, title, GameHolder.inst.GetSkin().GetStyle("Text16"));

        GUI.DrawTexture(new Rect(panel.x + panel.width * 0.18f,
            panel.y + panel.height * 0.15f,
            panel.width * 0.6f, panel.height * 0.2f), image);

        Rect buttonRect = new Rect(panel.x + panel.width * 0.18f,
            panel.y + panel.height * 0.5f,
            panel.width * 0.6f, panel.height * 0.08f);
        if (DrawLabeledButton(buttonRect, "Buy", new Color(1f, 1f, 1f, 0.7f), true))
        {
        }

        GUI.color = prevColor;
    }

    void DrawTrainingPanel()
    {
        float unit = Screen.height * 0.1f;
        // The panel is on the left side, at 5% of the width, or 7% on wide screens. The header
        // takes the top 60% of its height.
        Rect panel = new Rect(Screen.width * 0.05f, unit * 2.3f,
                                 Screen.width * 0.15f, unit * 1.1f);
		if (GameHolder.inst.IsWideScreen())
			panel.x = Screen.width * 0.07f;

        Rect header = new Rect(panel.x, panel.y,
            panel.width, panel.height * 0.6f);
        DrawTintedBox(header, Color.black);
        GUI.Label(header, " Training", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

        Color prevColor = GUI.color;
        GUI.color = new Color(1f, 1f, 1f, 0.8f);
        for (int i = 0; i < 1; i++)
        {
            string tabName = "Melee";
            if (i == 1)
            {
                tabName = "Special";
            }

            Rect tabRect = new Rect(panel.x,
                panel.y + i * 1.05f * panel.height,
                panel.width, panel.height);
            // Tabs are pushed down by the header height so they start just below it.
            tabRect.y += panel.height * 0.6f;

            if (i == selectedTab)
            {
                DrawTintedBox(tabRect, new Color(1f, 0.5f, 0f, 0.8f));
            }
            else
            {
                DrawTintedBox(tabRect, new Color(0f, 0f, 0f, 0.3f));
            }

            GUI.color = (i == selectedTab) ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.8f);
            Rect iconRect = new Rect(tabRect.x + tabRect.width * 0.25f,
                tabRect.y,
                tabRect.width * 0.5f, tabRect.height);
            GUI.DrawTexture(iconRect, m_imgCustom[i]);
            GUI.Label(new Rect(tabRect.x + tabRect.width * 0.05f, tabRect.y - tabRect.height * 0.4f,
                tabRect.width, tabRect.height),
                tabName, GameHolder.inst.GetSkin().GetStyle("Text8"));

            if (GUI.Button(tabRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
            {
                // Switching tabs resets SelectedRow to the first stage.
                selectedTab = i;
                SelectedRow = 0;
            }
        }

        bool isLocked = false;
        UserData.ItemEffect selectedEffect = null;
        for (int h = 0; h < GameData.Instance.GetStageCount(); h++)
        {
            var stage = GameData.Instance.GetStage(h);
            if (stage == null)
                continue;

            // Stage rows sit to the right of the panel. Each is 0.6 panel heights tall, and they
            // are spaced 0.605 panel heights apart (1.1 × 0.55).
            Rect rowRect = new Rect(panel.x + panel.width * 1f,
                panel.y + h * 1.1f * panel.height * 0.55f,
                panel.width * 1.8f, panel.height * 0.6f);
            GUI.color = (h == SelectedRow) ? new Color(0.6f, 0.5f, 0.3f, 0.9f) : new Color(0f, 0f, 0f, 0.3f);
            GUI.DrawTexture(rowRect, m_imgList[1]);

            if (h == SelectedRow)
            {
                // SelectedSkill is assigned while drawing. If no non-null stage matches
                // SelectedRow, it keeps its previous value. Because this check runs before the
                // row's button, a click changes SelectedSkill on the next pass.
                SelectedSkill = stage;
            }

            GUI.color = (h == SelectedRow) ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.8f);

            GUI.DrawTexture(new Rect(rowRect.x + rowRect.width * 0.1f, rowRect.y,
                rowRect.width * 0.15f, rowRect.height * 1f), m_imgCustom[0]);

            string stageName = stage.Name;
            GUI.Label(new Rect(rowRect.x + rowRect.width * 0.3f, rowRect.y, rowRect.width, rowRect.height),
                stageName, GameHolder.inst.GetSkin().GetStyle("Text8"));

            if (GUI.Button(rowRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
            {
                SelectedRow = h;

                // Clicking a row also forwards its stage index to m_SkillNode when that node
                // exists.
                if (m_SkillNode != null) m_SkillNode.SetWeapon(h);
            }

            float lockX = rowRect.x + rowRect.width * 0.65f;
            Rect lockRect = new Rect(lockX, rowRect.y, rowRect.height, rowRect.height);

            // A row with an item effect for the current slot is treated as available. For the
            // selected row, that effect is passed on to DrawUpgradePanel.
            var effect = UserData.Instance.GetItemEffect(CurrentSlot, h);
            if (effect != null)
            {
                if (h == SelectedRow)
                {
                    selectedEffect = effect;
                }
            }
            else
            {
                int userLevel = UserData.Instance.GetExpIndex();
                // GetExpIndex is taken as zero-based, so an index of 4 means level 5. A stage
                // needing level 6 is locked, while one needing level 5 is not.
                if (userLevel + 1 < stage.level)
                {
                    if (h == SelectedRow)
                    {
                        isLocked = true;
                    }

                    // The lock texture is drawn on every locked row, but isLocked is only raised
                    // for the selected one.
                    GUI.DrawTexture(lockRect, m_imgList[31]);
                }
            }

        }

        GUI.color = prevColor;
        // selectedEffect and isLocked are set only for the selected row. Both stay null and false
        // when that row is owned or out of range.
        DrawUpgradePanel(SelectedSkill, selectedEffect, isLocked);
    }
}
