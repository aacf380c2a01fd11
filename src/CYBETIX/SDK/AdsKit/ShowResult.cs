namespace CYBETIX.SDK.AdsKit
{
/// <summary>
/// What became of a shown ad, handed to ShowOptions.resultCallback.
/// </summary>
public enum ShowResult
{
	Finished,
	Skipped,
	Failed
}
}
