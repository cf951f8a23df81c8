/*
 * Holds one level layout as rows of characters, in a serializable Unity component.
 */
using System;
using UnityEngine;
namespace lodeRunner {
  [Serializable()]
  public partial class baseLevel : MonoBehaviour {
    /// <summary>
    /// Eleven rows, each 17 or 18 characters wide; values saved in the Inspector replace these
    /// defaults.
    /// </summary>
    public string[] levelData1 = new string[] {"  H          E   ", "  #       S###   ", "  #      E   H   ", "  #      #####   ", "  #           H   ", "  #      ######S ", " @#      #       ", "  #      # S H E ", "  H       H###   ", "  H  E  S H E H   ", " #########        "};
  }
}
