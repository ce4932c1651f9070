/*
 * A Container subtype that adds no members of its own.
 */
using UnityEngine;

public class LootableContainer : Container
{
}
