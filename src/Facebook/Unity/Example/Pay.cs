/*
 * Shows a menu with a product text field and a "Call Pay" button that starts a canvas payment for
 * that product and hands the result to the inherited HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        public Pay()
        {
        }

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            bool flag2 = this.Button("Call Pay");
            if (flag2)
            {
                this.CallFBPay();
            }
            GUILayout.Space(10f);
        }

        private void CallFBPay()
        {
            // The action is the fixed "purchaseitem" with quantity 1, and every optional argument
            // is passed as null.
            FB.Canvas.Pay(this.payProduct, "purchaseitem", 1, null, null, null, null, null, new FacebookDelegate<IPayResult>(base.HandleResult));
        }
    }
}
