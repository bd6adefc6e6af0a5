/*
 * Example menu that edits a product string in a text field and, on button press, starts a canvas
 * payment for it with action "purchaseitem", quantity 1 and the remaining optional arguments null,
 * reporting through HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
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
