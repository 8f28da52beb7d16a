/// <summary>
/// Anything with a complex frequency response over PlayerPreferences.sharedInstance.FreqsToUse,
/// such as a speaker preset's transfer function.
/// </summary>
public interface IFilterChain
{
    ComplexVec GetResp();
}
