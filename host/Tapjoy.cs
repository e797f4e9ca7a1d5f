// The offer-wall test screen, a scene only the host starts: TapjoyUnitTest's OnGUI buttons and label.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterTapjoy()
	{
		Add("TapjoyTest", () =>
		{
			Build.Cam("Main Camera", new Vector3(0, 0, -10));
			Build.Obj("TapjoyUnitTest").AddComponent<TapjoyUnitTest>();
		});
	}
}
