// Stand-in for the ArabicSupport plug-in namespace: only `using` lines name it.
namespace ArabicSupport
{
	internal class cArabicSupportMarker {}
}
