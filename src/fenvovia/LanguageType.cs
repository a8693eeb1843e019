/*
 * Languages with English fixed at 0 and the rest counting up to Korean at 5.
 */
using UnityEngine;

namespace fenvovia
{
    public enum LanguageType
    {
        English = 0,
        ChineseSimplified,
        ChineseTraditional,
        Japanese,
        Russian,
        Korean
    }
}
