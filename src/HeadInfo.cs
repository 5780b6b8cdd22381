/*
 * Holds the list of unlocked head keys, which starts empty.
 */
using System.Collections.Generic;

public class HeadInfo
{
    public List<string> unlockHeads = new List<string>();
}
