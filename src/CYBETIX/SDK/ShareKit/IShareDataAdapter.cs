namespace CYBETIX.SDK.ShareKit
{
	/// <summary>
	/// One share service behind ShareDataController. Results come back as a message sent to
	/// callbackMethod on the object named callbackObj, in the "status:data" form.
	/// </summary>
	public interface IShareDataAdapter
	{
		string SDKVersion();
		void Reset();
		void LoginWithProfile(string callbackObj, string callbackMethod);
		void ShareImage(string image, string title, string desc, string callbackObj, string callbackMethod);
	}
}
