/*
 * Wraps Unity IAP. It registers each android product for the Google Play store along with the
 * public key, buys a product by its index in that array, and routes ProcessPurchase to the
 * matching item's OnPurchaseSuccess delegate. One instance is kept across scene loads. The
 * controller and extension provider are static and set only in OnInitialized, and IsInitialized
 * needs both. Buying and restoring do nothing until initialization completes.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IapManager : MonoBehaviour, IStoreListener
{
    public string publicKey;
    public IapItem[] android;
    public IapItem[] ios;
    public EventDelegate OnPurchaseFail;

    public static IapManager Instance { get; set; }

    /// <summary>
    /// The first Awake sets this flag and keeps its object; later copies are destroyed before
    /// Instance is assigned, so Instance keeps pointing at the first one.
    /// </summary>
    static bool created = false;

    bool isCoinCar = false;

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    [Serializable]
    public struct IapItem
    {
        public string id;
        public ProductType productType;
        public EventDelegate OnPurchaseSuccess;
    }

    void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = GetComponent<IapManager>();
    }


    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            Debug.Log("init return");
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        #region ANDROID CAFE ITEM
        for (int i = 0; i < android.Length; ++i)
        {
            // Each product's id is mapped to the Google Play store under the same string.
            builder.AddProduct(android[i].id, android[i].productType, new IDs
            {
                 { android[i].id, GooglePlay.Name },
            });
        }
        #endregion

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(publicKey);

        // Initialization is asynchronous; its result arrives through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreController != null));
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreExtensionProvider != null));
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void buy(int index)
    {
        // An index outside the android array throws IndexOutOfRangeException.
        BuyProductID(android[index].id);
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // A product that is unknown or not on sale is only logged, and no fail delegate runs.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring runs only on iPhone and macOS players. The callback only logs true or false;
        // any restored purchases arrive through ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                
                if (result)
                {
                    Debug.Log("****************\t\t\tRestore Successsss\t\t\t****************");
                }
                else
                {
                    Debug.Log("****************\t\t\tRestore Failedddddd\t\t\t****************");
                }
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        
        // Ids are compared ordinally and case-sensitively. The first match runs its delegate and
        // returns Complete.
        for (int i = 0; i < android.Length; ++i)
        {
            if (isMyProductIdEqualsPurchaseProductDefId(android[i].id, args) )
            {
                android[i].OnPurchaseSuccess.Execute();
                return PurchaseProcessingResult.Complete;
            }
        }

        // An unmatched id runs OnPurchaseFail but still returns Complete, so the store treats the
        // transaction as finished in either case.
        Debug.Log("PURCHASE FAILED");
        if (OnPurchaseFail != null)
        {
            OnPurchaseFail.Execute();
        }
        return PurchaseProcessingResult.Complete;
    }

    private bool isMyProductIdEqualsPurchaseProductDefId(string myProductId, PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, myProductId, StringComparison.Ordinal))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("OnPurchaseFailed : " + failureReason.ToString());
        // This is the same fail delegate that an unmatched ProcessPurchase triggers.
        if (OnPurchaseFail != null)
        {
            OnPurchaseFail.Execute();
        }
    }

    void OnApplicationQuit()
    {
        // Clearing both references makes IsInitialized false, so a later Start would initialize
        // again.
        m_StoreController = null;
        m_StoreExtensionProvider = null;
    }
}
