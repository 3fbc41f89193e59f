/*
 * An editor-made asset holding the after-battle screen's looks for each battle result (a
 * background, colours and a thumb scale), plus a profile icon and its blur colour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AfterBattleStatisticSettings", menuName = "Create after battle statistic settings")]
public class AfterBattleStatisticSettings : ScriptableObject
{
    public enum EBattleResultType
    {
        Win = 0,
        Lose = 1
    }

    [Serializable]
    public class BattleResult
    {
        public EBattleResultType resultType;
        public Sprite background;
        public Color blurColor = Color.white;
        public Vector3 thumbScale = Vector3.one;
        public Color buttonBlur = Color.white;
        public Color buttonColor = Color.white;
        public Color textColor = Color.white;
    }

    [SerializeField]
    private List<BattleResult> battleResults = new List<BattleResult>();
    [SerializeField]
    private Sprite profileIcon;
    [SerializeField]
    private Color profileIconBlur = Color.white;

    public Sprite ProfileIcon { get { return profileIcon; } }
    public Color ProfileIconBlur { get { return profileIconBlur; } }

    /// <summary>
    /// If no entry has that result type, this returns a new entry with white colours, unit thumb
    /// scale and no background, so it never returns null. With duplicate entries, the first one in
    /// the list is used.
    /// </summary>
    public BattleResult GetBattleResultData(EBattleResultType resultType)
    {
        BattleResult result = battleResults.Find(x => x.resultType == resultType);
        return result ?? new BattleResult { resultType = resultType };
    }
}
