/*
 * Selects whether cookies are returned as a string or a CookieCollection.
 */
using System;

namespace ObnoVan.Light
{
    public enum ResultCookieType
    {
        String, CookieCollection
    }
}
