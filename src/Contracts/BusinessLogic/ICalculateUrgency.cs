namespace CYLATRO.Wawi.UsageData.Contracts.BusinessLogic
{
    /// <summary>
    /// Entscheidet, ob gesendet werden muss
    /// </summary>
    public interface ICalculateUrgency
    {
        /// <summary>
        /// Zieht mit der gegebenen Wahrscheinlichkeit, ob gesendet werden muss.
        /// </summary>
        bool IsSendNecessary(Probability probability);
    }
}
