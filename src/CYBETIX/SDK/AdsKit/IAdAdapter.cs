namespace CYBETIX.SDK.AdsKit
{
/// <summary>
/// One ad network behind Advertisement. An adapter is made once with its parameterless constructor
/// and reports results through Advertisement._options.
/// </summary>
public interface IAdAdapter
{
	string SDKVersion();
	void Setup();
	bool IsReady(Advertisement.AdsType type, string placement);
	void Show(Advertisement.AdsType type, string placement);
	void OnApplicationPause(bool isPaused);
}
}
