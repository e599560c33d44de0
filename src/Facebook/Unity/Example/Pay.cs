/*
 * An example menu panel where the user types a product identifier and starts a Facebook Canvas
 * payment for it, with the response passed to HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);
            if (base.Button("Call Pay"))
            {
                this.CallFBPay();
            }
            GUILayout.Space(10f);
        }

        private void CallFBPay()
        {
            // The action is fixed to purchaseitem with quantity 1, and every other optional
            // argument is left null.
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1,
                null,
                null,
                null,
                null,
                null,
                this.HandleResult);
        }
    }
}
