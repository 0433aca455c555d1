/*
 * Static flag that buttons set to mark a tap as handled.
 */
using System;
using UnityEngine;

public class OnTap : MonoBehaviour
{

    public static Boolean consumed;
}
