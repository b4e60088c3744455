/*
 * Exception that carries only a message, passed to the base Exception.
 */
using System;

internal sealed class PatcherException : System.Exception
{
    public PatcherException(string message) : base(message)
    {
    }
}
