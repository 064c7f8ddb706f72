/*
 * Signature for progress callbacks taking a work amount and an optional message, empty by default.
 */
namespace System
{
    public delegate void AsynNotifyAdvanceEventHandler(double work, string message = "");
}
