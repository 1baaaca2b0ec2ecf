/*
 * Unity component with no fields or methods.
 */
using UnityEngine;

public class Data_Tutorial : MonoBehaviour
{
}
