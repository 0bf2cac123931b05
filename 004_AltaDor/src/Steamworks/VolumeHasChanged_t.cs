/*
 * Steamworks callback payload carrying the new volume, laid out sequentially with 4-byte packing
 * for native interop.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Steamworks
{
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  [CallbackIdentity(4002)]
  public struct VolumeHasChanged_t {
  #pragma warning disable 414
    public const int k_iCallback = 4002;
  #pragma warning restore 414
    public float m_flNewVolume;
  }
}
