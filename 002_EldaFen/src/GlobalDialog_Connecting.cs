/*
 * Plain Dialog with no added behaviour, used as a waiting indicator.
 */
using UnityEngine;

public class GlobalDialog_Connecting : Dialog
{
}
