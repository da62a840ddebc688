namespace CYLATRO.Wawi.UsageData.Contracts.BusinessLogic
{
    /// <summary>
    /// Wahrscheinlichkeit eines Sendens, in Vierteln
    /// </summary>
    public enum Probability
    {
        Default = 1,
        Doubled = 2,
        Full = 4
    }
}
