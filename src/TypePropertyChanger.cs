/*
 * Declares three setters: a property sprite and a type color chosen from a character property, and
 * a type sprite chosen from a character type.
 */
using UnityEngine;

internal interface TypePropertyChanger
{
    void ChangePropertySprite(Base_Character.CharacterProperties property);
    void ChangeTypeSprite(Base_Character.CharacterType type);
    void ChangeTypeColor(Base_Character.CharacterProperties property);
}
