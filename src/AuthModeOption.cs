/*
 * Defines three authentication mode choices as an enum.
 */
using UnityEngine;

public enum AuthModeOption 
{
    Auth,
    AuthOnce,
    AuthOnceWss
}
