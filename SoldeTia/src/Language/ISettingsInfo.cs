/*
 * Settings objects copy values from, or compare with, another instance.
 */
using System;

namespace SoldeTia.Language
{
    public interface ISettingsInfo
    {
        Boolean SetValues(ISettingsInfo other);
        Boolean IsEqualTo(ISettingsInfo other);
    }
}
