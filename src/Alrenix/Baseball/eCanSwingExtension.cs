/*
 * Bit-flag helpers for eCanSwing; SetBit and UnsetBit return a new value, so callers must assign
 * it back.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
  public static class eCanSwingExtension
  {
    public static bool GetBit(this eCanSwing instance, eCanSwing bit)
    {
      return ((instance & bit) != 0);
    }

    public static eCanSwing SetBit(this eCanSwing instance, eCanSwing bit) => instance |= bit;

    public static eCanSwing UnsetBit(this eCanSwing instance, eCanSwing bit) => instance &= ~bit;
  }
}
