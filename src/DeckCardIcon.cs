/*
 * Wraps one card icon prefab instance, found by a name built from its index, and drives its child
 * sprites: icon, frame, digit sprites for cost, held count, level and number, and badge sprites.
 * The constructor binds the layout, lets _attach capture each child by name into a field and give
 * it a start position, then hides everything. Use shows the icon, resets offsets, dims it and sets
 * draw priorities; Finish hides it again and marks it free, which DeckCardIconPool reads through
 * isUsePrefab. The digit setters split a value with DigitEvent and write each digit into a
 * sprite's texAnimNo.
 */
using UnityEngine;
using WelteNix;
using System;

public class DeckCardIcon
{
    /// <summary>
    /// The {0:00} format pads the index to two digits, so index 5 binds CardIcon_05.
    /// </summary>
    private const string PREFAB_NAME = "CardIcon_{0:00}";

    private GmObjLayout m_lyt;

    private int m_index;
    /// <summary>
    /// True from Use until Finish; the pool hands out only icons where this is false when no index
    /// is given.
    /// </summary>
    private bool m_isUse;

    public DeckCardIcon(int index)
    {
        m_index = index;

        m_lyt = GmObjLayout.BindPrefabLayout(string.Format(PREFAB_NAME, m_index));
        if (m_lyt != null)
        {
            // Every child goes through _attach, which fills the matching sprite field; a field
            // whose child is absent stays null, which is why _setActive and some setters check for
            // null.
            m_lyt.ActionChildAll(0, _attach);
        }

        m_isUse = false;

        setActiveCost(false);
        setActiveHeld(false);

        setActiveLevel(false);
        setActiveNumber(false);
        setActiveCheck(false);
        setActivePowerUp(false);

        setActiveBookmark(false);
        setActiveNew(false);
        setActiveUse(false);

        setActiveIcon(false);
        m_lyt.setActive(false);
    }

    void _setActive(GmObjSprite spr, bool active)
    {
        if (spr == null) { return; }
        spr.setActive(active);
    }
    public float getIconPosX()
    {
        return icon.resultPosX;
    }
    public float getIconPosY()
    {
        return icon.resultPosY;
    }

    /// <summary>
    /// Returns true exactly when icon.Clipping returns false for the given point.
    /// </summary>
    public bool isHit(float x, float y)
    {
        float fx = x;
        float fy = y;
        if (!icon.Clipping(fx, fy))
        {
            return true;
        }
        return false;
    }

    public void setActiveCost(bool active)
    {
        _setActive(cost_0, active);
        _setActive(cost_1, active);
        _setActive(cost_plate, active);
    }
    public void setActiveHeld(bool active)
    {
        _setActive(held_0, active);
        _setActive(held_1, active);
        _setActive(held_plate, active);
    }

    public void setActiveLevel(bool active)
    {
        _setActive(level_0, active);
        _setActive(level_1, active);
        _setActive(level_plate, active);
    }

    public void setActiveNumber(bool active)
    {
        _setActive(number_0, active);
        _setActive(number_1, active);
        _setActive(number_2, active);
        _setActive(number_3, active);

        _setActive(cardtype, active);
    }

    public void setActiveCheck(bool active)
    {
        _setActive(check_0, active);
    }

    public void setActivePowerUp(bool active)
    {
        _setActive(powerUp, active);
    }

    public void setIconColor(float r, float g, float b)
    {
        icon.colorR = r;
        icon.colorG = g;
        icon.colorB = b;
    }
    public void setFrameColor(float r, float g, float b)
    {
        frame.colorR = r;
        frame.colorG = g;
        frame.colorB = b;
    }

    public void setActiveBookmark(bool active)
    {
        _setActive(bookmark, active);
    }

    public void setActiveNew(bool active)
    {
        _setActive(New, active);
    }

    public void setActiveUse(bool active)
    {
        _setActive(use, active);
    }

    /// <summary>
    /// Frame and icon are always switched together.
    /// </summary>
    public void setActiveIcon(bool active)
    {
        _setActive(frame, active);
        _setActive(icon, active);
    }

    public void setActivePrefab(bool active)
    {
        if (m_lyt == null) { return; }
        m_lyt.setActive(active);
    }

    /// <summary>
    /// Marks the icon taken, shows the layout, frame and icon, and zeroes the offset of the layout
    /// and every child. The icon is dimmed to half grey (0.5, 0.5, 0.5), and setPri(1) puts the
    /// icon at 1 and the topmost badges at 10.
    /// </summary>
    public void Use()
    {
        m_isUse = true;
        m_lyt.setActive(true);
        frame.visible = true;
        icon.visible = true;

        m_lyt.visible = true;
        m_lyt.setOffsetPosition(0.0f, 0.0f);

        setIconColor(0.5f, 0.5f, 0.5f);

        setPri(1);

        cost_0.setOffsetPosition(0.0f, 0.0f);
        cost_1.setOffsetPosition(0.0f, 0.0f);
        cost_plate.setOffsetPosition(0.0f, 0.0f);

        held_0.setOffsetPosition(0.0f, 0.0f);
        held_1.setOffsetPosition(0.0f, 0.0f);
        held_plate.setOffsetPosition(0.0f, 0.0f);

        level.setOffsetPosition(0.0f, 0.0f);
        level_0.setOffsetPosition(0.0f, 0.0f);
        level_1.setOffsetPosition(0.0f, 0.0f);
        level_plate.setOffsetPosition(0.0f, 0.0f);

        number.setOffsetPosition(0.0f, 0.0f);
        number_0.setOffsetPosition(0.0f, 0.0f);
        number_1.setOffsetPosition(0.0f, 0.0f);
        number_2.setOffsetPosition(0.0f, 0.0f);
        number_3.setOffsetPosition(0.0f, 0.0f);

        cardtype.setOffsetPosition(0.0f, 0.0f);

        check_0.setOffsetPosition(0.0f, 0.0f);

        powerUp.setOffsetPosition(0.0f, 0.0f);

        bookmark.setOffsetPosition(0.0f, 0.0f);
        New.setOffsetPosition(0.0f, 0.0f);
        use.setOffsetPosition(0.0f, 0.0f);

        frame.setOffsetPosition(0.0f, 0.0f);
        icon.setOffsetPosition(0.0f, 0.0f);
    }

    /// <summary>
    /// Returns the icon to the same hidden state the constructor leaves it in, so the pool can hand
    /// it out again.
    /// </summary>
    public void Finish()
    {
        m_isUse = false;
        setActiveCost(false);
        setActiveHeld(false);

        setActiveLevel(false);
        setActiveNumber(false);
        setActiveCheck(false);
        setActivePowerUp(false);

        setActiveBookmark(false);
        setActiveNew(false);
        setActiveUse(false);

        setActiveIcon(false);
        m_lyt.setActive(false);
    }

    public bool isUsePrefab { get { return m_isUse; } }

    public void setIconTexture(Texture2D texture, Material material)
    {
        if (icon == null) { return; }
        icon.SetTexture(texture, material);
    }
    public void setFrameTexture(Texture2D texture, Material material)
    {
        if (frame == null) { return; }
        frame.SetTexture(texture, material);
    }

    public void setAlpha(float alpha)
    {
        if (frame != null)
        {
            frame.alpha = alpha;
        }
        if (icon != null)
        {
            icon.alpha = alpha;
        }
    }
    public float alpha
    {
        get { return icon.alpha; }
    }

    /// <summary>
    /// Unlike isUsePrefab, this reads the use badge: true only when that sprite exists, is active
    /// and is visible.
    /// </summary>
    public bool isUse()
    {
        if (use == null) { return false; }
        if (!use.isActivePrefab) { return false; }
        if (use.visible) { return true; }
        return false;
    }

    public void setVisibleFrame(bool visible)
    {
        _setActive(frame, visible);
    }

    /// <summary>
    /// Walks the digits from least significant upward, passing each digit with its 1-based
    /// position; 305 gives (5,1), (0,2), (3,3). Zero or a negative value gives no callback at all.
    /// </summary>
    private void DigitEvent(int value, Action<int, int> onDigit)
    {
        int digit = 0;
        for (; value > 0; value /= 10)
        {
            int num = value % 10;
            digit++;

            if (onDigit != null)
            {
                onDigit(num, digit);
            }
        }
    }
    /// <summary>
    /// level_0 takes the ones digit and level_1 the tens digit, and level_1 is shown only when a
    /// second digit exists. The digit count moves the group: 7 gives posX -27 with the plate at
    /// (44, 75), and 15 gives -14 with the plate at (31, 75). A level of 0 or any count above 2
    /// leaves the positions as they were.
    /// </summary>
    public void setLevel(int level)
    {
        int cnt = 0;
        level_1.visible = false;
        DigitEvent(level, delegate(int num, int digitcount)
        {
            cnt++;
            switch (digitcount)
            {
                case 1: { level_0.texAnimNo = num; break; } //  1の桁
                case 2: { level_1.texAnimNo = num; level_1.visible = true; break; } // 10の桁
            }
        });


        switch (cnt)
        {
            case 1:
                this.level.posX = -27.0f;
                level_plate.setPos(44.0f, 75.0f);
                break;

            case 2:
                this.level.posX = -14.0f;
                level_plate.setPos(31.0f, 75.0f);
                break;
        }
    }


    /// <summary>
    /// cost_1 holds the ones digit and cost_0 the tens digit, which is shown only for two or more
    /// digits; a cost of 0 leaves cost_1 at its previous digit.
    /// </summary>
    public void setCost(int cost)
    {
        cost_0.visible = false;
        DigitEvent(cost, delegate(int num, int digitcount)
        {
            switch (digitcount)
            {
                case 1: { cost_1.texAnimNo = num; break; } //  1の桁
                case 2: { cost_0.texAnimNo = num; cost_0.visible = true; break; } // 10の桁
            }
        });
    }

    /// <summary>
    /// Both digits are reset to 0 first, so a held count of 0 or 5 shows as 00 or 05; visibility is
    /// not changed here.
    /// </summary>
    public void setHeld(int held)
    {
        held_0.texAnimNo = 0;
        held_1.texAnimNo = 0;
        DigitEvent(held, delegate(int num, int digitcount)
        {
            switch (digitcount)
            {
                case 1: { held_0.texAnimNo = num; break; } //  1の桁
                case 2: { held_1.texAnimNo = num; break; } // 10の桁
            }
        });
    }

    /// <summary>
    /// Clears the upper three digits and hides cardtype, then writes each digit and shows it, so 42
    /// shows 2 in number_0 and 4 in number_1. More digits move the group right: the count selects
    /// posX -34, -28, -18 or -12, and 0 digits leave posX unchanged.
    /// </summary>
    public void setNumber(int number)
    {
        int cnt = 0;

        number_0.texAnimNo = 0;
        cardtype.visible = false;
        number_1.texAnimNo = 0;
        number_1.visible = false;
        number_2.texAnimNo = 0;
        number_2.visible = false;
        number_3.texAnimNo = 0;
        number_3.visible = false;

        DigitEvent(number, delegate(int num, int digitcount)
        {
            cnt++;
            switch (digitcount)
            {
                case 1: { number_0.texAnimNo = num; number_0.visible = true; break; }   //  1の位
                case 2: { number_1.texAnimNo = num; number_1.visible = true; break; }   // 10の位
                case 3: { number_2.texAnimNo = num; number_2.visible = true; break; }   // 100の位
                case 4: { number_3.texAnimNo = num; number_3.visible = true; break; }   // 1000の位
            }
        });

        this.number.posY = -12.0f;
        switch (cnt)
        {
            case 1: this.number.posX = -34.0f; break;
            case 2: this.number.posX = -28.0f; break;
            case 3: this.number.posX = -18.0f; break;
            case 4: this.number.posX = -12.0f; break;
        }
    }

    /// <summary>
    /// Reuses the number sprites, so it replaces whatever setNumber drew. With flag true, number_1
    /// shows the rarity next to cardtype frame 8 at (5, -10); with flag false, the digit is hidden,
    /// cardtype shows the frame equal to the rarity at x 14, and rarities 1 and 7 use x -4.
    /// </summary>
    public void setRare(int rarity, bool flag)
    {
        number_0.visible = false;
        number_2.visible = false;
        number_3.visible = false;

        number_1.visible = true;
        number_1.texAnimNo = rarity;
        cardtype.visible = true;
        cardtype.texAnimNo = 8;                                                // レアリティ表示用のテクスチャ番号

        number.posX = 5.0f;
        number.posY = -10.0f;

        if (!flag)
        {
            number_1.visible = false;
            cardtype.texAnimNo = rarity;
            number.posX = 14.0f;

            if (rarity == 1 || rarity == 7)
            {
                number.posX = -4.0f;
            }
        }
    }

    /// <summary>
    /// Power 2 maps to frame 0 and 3 to frame 1; any value below 2 leaves the badge hidden.
    /// </summary>
    public void setPowerUp(int power)
    {
        powerUp.visible = false;
        power -= 2;         // 地獄衝撃2以降
        if (power < 0) { return; }
        powerUp.visible = true;
        powerUp.texAnimNo = power;
    }

    /// <summary>
    /// Only the ones digit is drawn, so 12 shows 2; a count of 0 leaves the sprite hidden.
    /// </summary>
    public void setCheck(int checkCount)
    {
        check_0.visible = false;
        DigitEvent(checkCount, delegate(int num, int digitcount)
        {
            switch (digitcount)
            {
                case 1:
                    {
                        check_0.texAnimNo = num;
                        check_0.visible = true;
                        break;
                    } //  1の桁
            }
        });
    }

    /// <summary>
    /// Sets every child's priority as an offset from one base: with pri 1, the icon is 1, frame 2,
    /// use 3, new 4, bookmark 5, level plate 6, level, number and cardtype digits 7, held and cost
    /// plates 8, their digits 9, and check and power-up 10.
    /// </summary>
    public void setPri(int pri)
    {
        icon.pri = pri + 0;
        frame.pri = pri + 1;

        use.pri = pri + 2;
        New.pri = pri + 3;
        bookmark.pri = pri + 4;

        level_plate.pri = pri + 5;

        level_0.pri = pri + 6;
        level_1.pri = pri + 6;

        number_0.pri = pri + 6;
        number_1.pri = pri + 6;
        number_2.pri = pri + 6;
        number_3.pri = pri + 6;
        cardtype.pri = pri + 6;

        held_plate.pri = pri + 7;
        held_0.pri = pri + 8;
        held_1.pri = pri + 8;

        cost_plate.pri = pri + 7;
        cost_0.pri = pri + 8;
        cost_1.pri = pri + 8;

        check_0.pri = pri + 9;

        powerUp.pri = pri + 9;
    }

    /// <summary>
    /// Places the level digits at y 80 and shows the plate; setCostAndLevelMode below moves them to
    /// y 102 and hides the plate.
    /// </summary>
    public void setLvMode()
    {
        level_0.setPos(76.0f, 80.0f);
        level_1.setPos(63.0f, 80.0f);
        level_plate.setActive(true);
    }
    public void setCostAndLevelMode()
    {
        level_0.setPos(76.0f, 102.0f);
        level_1.setPos(63.0f, 102.0f);
        level_plate.setActive(false);
    }

    /// <summary>
    /// Every if is checked independently against the child's exact name. Plates, held, cost and
    /// badge sprites get fixed start positions here; the two setPos calls on new leave it at (50,
    /// -10). Children named level, level_0, level_1, number, cardtype, check_0 and powerup are only
    /// stored, and the cost_and_level child is hidden without being kept.
    /// </summary>
    private void _attach(GmObject obj)
    {
        if (obj.name.Equals("cost_0"))
        {
            cost_0 = obj as GmObjSprite;
            cost_0.setPos(63.0f, 128.0f);
        }
        if (obj.name.Equals("cost_1"))
        {
            cost_1 = obj as GmObjSprite;
            cost_1.setPos(78.0f, 128.0f);
        }
        if (obj.name.Equals("cost_plate"))
        {
            cost_plate = obj as GmObjSprite;
            cost_plate.setPos(0.0f, 99.0f);
        }

        if (obj.name.Equals("held_0"))
        {
            held_0 = obj as GmObjSprite;
            held_0.setPos(11.0f, 97.0f);
        }
        if (obj.name.Equals("held_1"))
        {
            held_1 = obj as GmObjSprite;
            held_1.setPos(-4.0f, 97.0f);
        }
        if (obj.name.Equals("held_plate"))
        {
            held_plate = obj as GmObjSprite;
            held_plate.setPos(-13.0f, 90.0f);
        }

        if (obj.name.Equals("level"))
        {
            level = obj as GmObjLayout;
        }
        if (obj.name.Equals("level_0"))
        {
            level_0 = obj as GmObjSprite;
        }
        if (obj.name.Equals("level_1"))
        {
            level_1 = obj as GmObjSprite;
        }
        if (obj.name.Equals("level_plate"))
        {
            level_plate = obj as GmObjSprite;
            level_plate.setPos(44.0f, 75.0f);
            level_plate.texAnimNo = 7;
        }

        if (obj.name.Equals("check_0"))
        {
            check_0 = obj as GmObjSprite;
        }

        if (obj.name.Equals("bookmark"))
        {
            bookmark = obj as GmObjSprite;
            bookmark.setPos(65.0f, -10.0f);
        }
        if (obj.name.Equals("new"))
        {
            New = obj as GmObjSprite;
            New.setPos(35.0f, -5.0f);
            New.texAnimNo = 1;
            New.setPos(50.0f, -10.0f);
        }
        if (obj.name.Equals("use"))
        {
            use = obj as GmObjSprite;
            use.setPos(10.0f, 33.0f);
            use.texAnimNo = 5;
        }

        if (obj.name.Equals("frame"))
        {
            frame = obj as GmObjSprite;
            frame.DeletePackedSprite();
            frame.RemoveDrawComponent();
            frame.posX = -5.0f;
            frame.posY = -5.0f;
            frame.pri = 2;
        }
        if (obj.name.Equals("icon"))
        {
            icon = obj as GmObjSprite;
            icon.DeletePackedSprite();
            icon.RemoveDrawComponent();
            frame.pri = 1;
        }
        if (obj.name.Equals("cost_and_level")) {
            GmObjSprite sprite;
            sprite = obj as GmObjSprite;
            if (sprite != null)
            {
                sprite.visible = false;
                sprite.setActive(false);
                sprite.OnUpdate();
            }
        }
        if (obj.name.Equals("number"))
        {
            number = obj as GmObjLayout;
        }
        if (obj.name.Equals("number_0"))
        {
            number_0 = obj as GmObjSprite;
        }
        if (obj.name.Equals("number_1"))
        {
            number_1 = obj as GmObjSprite;
        }
        if (obj.name.Equals("number_2"))
        {
            number_2 = obj as GmObjSprite;
        }
        if (obj.name.Equals("number_3"))
        {
            number_3 = obj as GmObjSprite;
        }
        if (obj.name.Equals("cardtype"))
        {
            cardtype = obj as GmObjSprite;
        }
        if (obj.name.Equals("powerup"))
        {
            powerUp = obj as GmObjSprite;
        }
     }

    private GmObjSprite cost_0;
    private GmObjSprite cost_1;
    private GmObjSprite cost_plate;

    private GmObjSprite held_0;
    private GmObjSprite held_1;
    private GmObjSprite held_plate;

    private GmObjLayout level;
    private GmObjSprite level_0;
    private GmObjSprite level_1;
    private GmObjSprite level_plate;

    private GmObjLayout number;
    private GmObjSprite number_0;
    private GmObjSprite number_1;
    private GmObjSprite number_2;
    private GmObjSprite number_3;
    private GmObjSprite cardtype;

    private GmObjSprite check_0;

    private GmObjSprite powerUp;

    private GmObjSprite bookmark;
    private GmObjSprite New;
    private GmObjSprite use;

    private GmObjSprite frame;
    private GmObjSprite icon;

    /// <summary>
    /// Returns the layout bound in the constructor, which can be null if no prefab with the built
    /// name was found.
    /// </summary>
    public GmObjLayout layout { get { return m_lyt; } }
}
