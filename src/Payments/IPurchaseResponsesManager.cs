/*
 * Payments interface for the purchase responses manager, declaring no members.
 */
namespace Payments
{
	public interface IPurchaseResponsesManager
	{
	}
}
