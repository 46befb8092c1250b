/*
 * Reads no request fields itself and runs SProductController.energyAction, built with the request
 * and completion callback.
 */
using System;
using Engine.Net;

namespace Server
{
    public class UpdateProductsTimerExecuter
    {
        public static void execute(URLRequest request, Action<object, URLRequest> onComplete)
        {
            SProductController productController = new SProductController(request, onComplete);
            productController.energyAction();
        }
    }
}
