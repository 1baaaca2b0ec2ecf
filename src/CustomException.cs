/*
 * Exception type deriving from SystemException, forwarding message and inner exception to its
 * base.
 */
using System;

public class CustomException : SystemException
{
    public CustomException()
    {
    }
	
    public CustomException(string message) : base(message)
    {
    }
	
    public CustomException(string message, Exception inner) : base(message, inner)
    {
    }
}
