/*
 * Selects whether a result is returned as a string or as bytes.
 */
using System;

namespace ObnoVan.Light
{
    public enum ResultType
    {
        String, Byte
    }
}
