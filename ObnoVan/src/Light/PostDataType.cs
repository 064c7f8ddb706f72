/*
 * Three forms a post payload can take: string, bytes or file path.
 */
using System;

namespace ObnoVan.Light
{
    public enum PostDataType
    {
        String,
        Byte,
        FilePath
    }
}
