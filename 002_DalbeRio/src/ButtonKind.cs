/*
 * Names four button styles: Primary, Outline, Neutral and Danger.
 */
namespace DalbeRio;

public enum ButtonKind
{
    Primary,
    Outline,
    Neutral,
    Danger,
}
