/*
 * Exception for a user-cancelled operation; both constructors default the message and can wrap an
 * inner exception.
 */
namespace System
{
    public class CanceledException : ApplicationException
    {
        public CanceledException(string message = "用户取消了当前操作！", Exception ex = null) : base(message, ex)
        {
        }

        public CanceledException(Exception ex) : base("用户取消了当前操作！", ex)
        {
        }
    }
}
