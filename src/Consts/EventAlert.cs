/*
 * Declares a delegate type that takes no parameters and returns nothing, for storing callbacks.
 */
namespace Consts
{
    public delegate void LambdaFunc();
}
