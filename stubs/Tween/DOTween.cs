// Stand-in for DOTween's DG.Tweening namespace: six game views import it but call none of its members.
namespace DG.Tweening
{
	internal static class NamespaceOnly
	{
	}
}
