/*
 * Provides a static ReadConfig that does no work when called.
 */
using UnityEngine;

public class HeroShopConfig
{
    public static void ReadConfig()
    {

    }

}
