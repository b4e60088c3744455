/*
 * Declares an exception type whose only member is a parameterless constructor, adding nothing to
 * the base exception.
 */
using System;

public class CustomException : Exception
{
    public CustomException() { }
}
