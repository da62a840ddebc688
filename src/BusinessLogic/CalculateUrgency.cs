using CYLATRO.Wawi.UsageData.Contracts.BusinessLogic;
using System;

namespace CYLATRO.Wawi.UsageData.BusinessLogic
{
    /// <summary>
    /// Klasse zum Implementieren von <see cref="ICalculateUrgency"/>
    /// </summary>
    public class CalculateUrgency : ICalculateUrgency
    {
        /// <inheritdoc cref="ICalculateUrgency"/>
        public bool IsSendNecessary(Probability probability)
        {
            // One draw of four quarters; Full covers all four.
            return Random.Shared.Next((int)Probability.Full) < (int)probability;
        }
    }
}
