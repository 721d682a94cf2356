/*
 * Declares the callback signature that receives a single string result when work finishes.
 */
namespace DVT

{
    public delegate void WorkCompletedCallBack(string result);

}
