/*
 * Holds one public constant, count, set to 1, and no other members.
 */
using UnityEngine;


public class CartSkinTable
{

    //Variables
    public const int count = 1;
    
}
