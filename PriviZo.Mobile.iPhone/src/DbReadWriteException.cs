/*
 * Defines read and write failure exceptions that build their message with string.Format and can
 * wrap the causing exception as the inner exception.
 */
using System;

namespace PriviZo.Mobile.iPhone
{
    public class DbReadException : ApplicationException
    {
        public DbReadException(Exception e, string msg, params object[] args)
            : base(string.Format(msg, args), e)
        {
        }

        /// <summary>
        /// Placeholders in msg must match args, or string.Format throws FormatException while the
        /// exception is being built.
        /// </summary>
        public DbReadException(string msg, params object[] args)
            : base(string.Format(msg, args))
        {
        }
    }

    public class DbWriteException : ApplicationException
    {
        public DbWriteException(Exception e, string msg, params object[] args)
            : base(string.Format(msg, args), e)
        {
        }

        public DbWriteException(string msg, params object[] args)
            : base(string.Format(msg, args))
        {
        }
    }
}
