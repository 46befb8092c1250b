// Stand-in for the Adjust purchase SDK namespace com.adjust.sdk.purchase: UnlockLocation imports it but calls none of its members.
namespace com.adjust.sdk.purchase
{
	internal static class NamespaceOnly
	{
	}
}
