/*
 * Reports free megabytes for the persistent data path through i_disk.info, or
 * debug_available_space when error_debug is set.
 */
using UnityEngine;

namespace Game.Utility
{
  public static class DiskUtility
  {
    public static int GetAvailableSpaceMByte()
    {
      if (error_debug)
      {
        return debug_available_space;
      }
      int space_mb = 0;
      space_mb = i_disk.info(Application.persistentDataPath, 0);
     
      return space_mb;
    }
    
    public static bool error_debug         = false;
    public static int debug_available_space = -1;
  }
}
