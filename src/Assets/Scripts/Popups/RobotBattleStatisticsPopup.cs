/*
 * Shows a robot's battle state: element icon and tint, HP, level, total defence, its buffs as the
 * content text and, for the player's own robot only, a bullet list of effects from its ability and
 * passive skills. Init stores the robot and its side, then fills every field. AfterShow mirrors
 * the marked transforms and subscribes to real-time packets, so each packet re-runs Init with the
 * stored data. The OK button unsubscribes before closing.
 */
using GameSparks.RT;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Battle;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// 戦闘画面にロボットの情報表示ポップアップ
public class RobotBattleStatisticsPopup : IngamePopup
{
    [SerializeField]
    private Text passiveSkills;
    [SerializeField]
    private Text hpValue;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text defenceValue;
    [SerializeField]
    private Transform[] revertElements;
    [SerializeField]
    private ElementsSettings elementsSettings;
    [SerializeField]
    private Image elementImg;
    [SerializeField]
    private Image blurImg;

    private bool isOurRobot;

    private RobotBattleData robotData;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public override void AfterShow()
    {
        foreach (var revertElement in revertElements)
        {
            Vector3 scale = revertElement.localScale;
            // A scale.x of -1 flips the element horizontally for our robot, while other robots get
            // 1, which also undoes a flip left from an earlier showing.
            scale.x = (isOurRobot == true) ? -1 : 1;
            revertElement.localScale = scale;
        }

        GameSparksManager.RTPacketListner += OnRTPacket;
    }

    private void OnRTPacket(RTPacket packet)
    {
        // The packet's contents are not read; any packet redraws from the stored robot reference,
        // so values changed on that same object appear.
        Init(robotData, isOurRobot);
    }

    // ロボットデータをもって初期化
    public void Init(RobotBattleData robotData, bool isOurRobot)
    {
        this.isOurRobot = isOurRobot;
        this.robotData = robotData;

        // A null robot is still stored, so later packet redraws also return here and leave the
        // previous texts on screen.
        if (robotData == null)
        {
            return;
        }

        elementImg.sprite = elementsSettings.GetSprite(robotData.Element);
        blurImg.color = elementsSettings.GetColor(robotData.Element);

        SetTitle(robotData.Name);
        hpValue.text = string.Format("HP {0}/{1}", robotData.Charge, robotData.MaxCharge);
        levelText.text = string.Format("Level {0}", robotData.Level);
        var localizedString = LocalizationManager.GetLocalizedString("screen.battle_robotinfo.totaldef");
        var value = EffectActionBattleData.ValueToString(robotData.DefenceValue, EUpgradeType.crtDef);
        defenceValue.text = string.Format(localizedString, value);
        SetContentText(string.Empty);
        var sb = new StringBuilder();

        foreach (var effectPair in robotData.BuffsUnion)
        {
            var key = effectPair.Key;
            var effectBuff = effectPair.Value;

            foreach (var buff in effectBuff)
            {
                // && binds tighter than ||, so swap buffs are hidden only on the opponent's robot,
                // while insBlock buffs are hidden on both sides.
                if (buff.Key == EUpgradeType.swap && isOurRobot == false ||
                    buff.Key == EUpgradeType.insBlock)
                {
                    continue;
                }

                // The localized template receives four arguments: {0} the buff's source key, {1}
                // the formatted value, {2} the Lasts count and {3} the formatted chance.
                sb.Append("• ")
                  .AppendFormat(EffectActionBattleData.GetLocalizationString(buff.Value.Value, buff.Key), key, EffectActionBattleData.ValueToString(buff.Value.Value, buff.Key), buff.Value.Lasts, EffectActionBattleData.ValueToString(buff.Value.Chc, buff.Key))
                  .Append("\n");
            }
        }

        if (sb.Length != 0)
        {
            // Drops the newline after the last bullet, so two buffs give "• A\n• B" with no
            // trailing blank line.
            sb.Length -= 1;
        }

        SetContentText(sb.ToString());
        // Empties the builder so the skill list below starts fresh while reusing the same buffer.
        sb.Length = 0;

        if (isOurRobot)
        {
            foreach (var skill in robotData.Skills.Values)
            {
                if (skill.SkillType != ESkillType.ability &&
                    skill.SkillType != ESkillType.passiveAttack &&
                    skill.SkillType != ESkillType.passiveDefence)
                {
                    continue;
                }

                foreach (var effect in skill.Effects)
                {
                    if (effect.EffectType == EUpgradeType.none ||
                        effect.EffectType == EUpgradeType.insBlock)
                    {
                        continue;
                    }
                    // The template is chosen with a value of 1f. The value argument is the first
                    // precomputed skill value text, or empty when there is none, and the shown
                    // chance is the smaller of ChcBuff and Chc.
                    sb.Append("• ")
                      .AppendFormat(EffectActionBattleData.GetLocalizationString(1f, effect.EffectType), skill.Name, ((effect.CalcValuesSkill.Length > 0) ? effect.CalcValuesSkill[0] : string.Empty), effect.Lasts, EffectActionBattleData.ValueToString(Mathf.Min(effect.ChcBuff, effect.Chc), effect.EffectType))
                      .Append("\n");
                }
            }
        }

        if (sb.Length != 0)
        {
            sb.Length -= 1;
        }
        // For an opponent's robot this is always empty, because the skill block above runs only
        // for our robot.
        passiveSkills.text = sb.ToString();
    }

    public override void SetContentText(string contentStr)
    {
        contentText.text = contentStr;
    }

    // OKボタンが押された時
    public void OnOkBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        // Pairs with the subscription in AfterShow; without it the hidden popup would keep
        // redrawing on every packet.
        GameSparksManager.RTPacketListner -= OnRTPacket;
        if (onClosePopupAction != null)
        {
            onClosePopupAction(true);
        }
    }
}
