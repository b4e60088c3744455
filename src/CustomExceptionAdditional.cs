/*
 * Declares a second exception type, also limited to a parameterless constructor, so catch blocks
 * can tell it apart by type.
 */
using System;

public class CustomExceptionAdditional : Exception
{
    public CustomExceptionAdditional() { }
}
