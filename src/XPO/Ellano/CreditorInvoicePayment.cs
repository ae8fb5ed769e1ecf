/*
 * An empty placeholder type with no members.
 */
namespace UniFlow.Business.XPO.Ellano
{
    public class CreditorInvoicePayment
    {
    }
}
