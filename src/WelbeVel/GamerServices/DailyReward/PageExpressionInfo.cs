using System;
using UnityEngine.UI;

namespace WelbeVel.GamerServices.DailyReward
{
    /// <summary>
    /// A text of a daily card and the expression it shows, with {Titel}, {CardNumber}, {Ammount}
    /// and {Localise} filled in by the card.
    /// </summary>
    [Serializable]
    public class PageExpressionInfo
    {
        public string PageExpression;
        public Text PageText;
    }
}
