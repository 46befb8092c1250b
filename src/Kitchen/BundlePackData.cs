/*
 * Data class for a bundle pack, with no members of its own.
 */
namespace Kitchen
{
	public class BundlePackData
	{
	}
}
