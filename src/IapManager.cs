using UnityEngine;
using System;
using UnityEngine.Purchasing;
using System.Collections.Generic;


/// <summary>
/// On first access, inst creates this component on its own GameObject. Unlike GameHolder, it is not
/// marked to survive scene loads, but the static store fields below outlive the component.
/// </summary>
public class IapManager: MonoBehaviour, IStoreListener
{

    /// <summary>
    /// These are static, so IsInitialized stays true for any later instance once OnInitialized has
    /// run.
    /// </summary>
    private static IStoreController storeController= null;
    private static IExtensionProvider extensionProvider= null;
    public const string ProductCash01 = "com.drareno.mightyarmy.cash01";
	public const string ProductCash02	   = "com.drareno.mightyarmy.cash02";
	public const string ProductCash03	   = "com.drareno.mightyarmy.cash03";
	public const string ProductCash04	   = "com.drareno.mightyarmy.cash04";
	public const string ProductCash05	   = "com.drareno.mightyarmy.cash05";
	public const string ProductCash06				   = "com.drareno.mightyarmy.cash06";
	public const string ProductCash07	   = "com.drareno.mightyarmy.cash07";

	int									buyIndex;
	int									purchasedIndex;

	private static IapManager			instance		= null;
	
	static System.Action<bool> restoreCallback = null;
	static Dictionary<string, int> productIndices = null;


	public static IapManager	inst
	{
		get
		{
			if(instance == null)
			{
				instance			= new GameObject("IapManager").AddComponent<IapManager>();
				
				if(instance == null)
				{
					Debug.Log("Could not locate a GameIAP object. You have to have exactly one GameIAP in the scene.");
				}
			}
			
			return instance;
		}
	}
	

	public void Start ()
	{
		InitializePurchasing();
	}

	void Update ()
	{

	}


	/// <summary>
	/// Both fields are set together in OnInitialized.
	/// </summary>
	bool					IsInitialized()
	{
		return storeController != null && extensionProvider != null;
	}


	public void							InitializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}
		
		var module = StandardPurchasingModule.Instance();
		
		// Each product uses the same id on both stores. The order cash01 to cash07 must match
		// indices 0 to 6 in BuyGem and in ProcessPurchase.
		var builder = ConfigurationBuilder.Instance(module); 
		//Add Product
		builder.AddProduct(ProductCash01, ProductType.Consumable, new IDs() { { ProductCash01, AppleAppStore.Name }, { ProductCash01, GooglePlay.Name }, });
		builder.AddProduct(ProductCash02, ProductType.Consumable, new IDs() { { ProductCash02, AppleAppStore.Name }, { ProductCash02, GooglePlay.Name }, });
		builder.AddProduct(ProductCash03, ProductType.Consumable, new IDs() { { ProductCash03, AppleAppStore.Name }, { ProductCash03, GooglePlay.Name }, });
		builder.AddProduct(ProductCash04, ProductType.Consumable, new IDs() { { ProductCash04, AppleAppStore.Name }, { ProductCash04, GooglePlay.Name }, });
		builder.AddProduct(ProductCash05, ProductType.Consumable, new IDs() { { ProductCash05, AppleAppStore.Name }, { ProductCash05, GooglePlay.Name }, });
		builder.AddProduct(ProductCash06, ProductType.Consumable, new IDs() { { ProductCash06, AppleAppStore.Name }, { ProductCash06, GooglePlay.Name }, });
		builder.AddProduct(ProductCash07, ProductType.Consumable, new IDs() { { ProductCash07, AppleAppStore.Name }, { ProductCash07, GooglePlay.Name }, });
	
		// Initialization completes asynchronously through OnInitialized or OnInitializeFailed.
		// Until OnInitialized runs, BuyProduct does nothing.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Returns silently if the store is not initialized or the product is unknown or unavailable,
	/// and any exception is swallowed. The lobby hears of a failure only through OnPurchaseFailed,
	/// after a purchase has been initiated.
	/// </summary>
	public void							BuyProduct(string productId)
	{	
		try						
		{
			if(IsInitialized())
			{
				Product product = storeController.products.WithID(productId);
				if(product != null && product.availableToPurchase)
				{
					storeController.InitiatePurchase(product);
				}
				else 
				{
					
				}			
			}
			else 
			{
				
			}
		}
		catch(Exception)
		{
			
			
		}

	}
	
	/// <summary>
	/// Routes through BuyGem, so an index outside 0 to 6 is ignored.
	/// </summary>
	public void							BuyProduct(int index) { BuyGem(index); }

	/// <summary>
	/// Acts only on iPhone and macOS players and returns without action elsewhere. The restore
	/// result is not used.
	/// </summary>
	public void							RestorePurchases()
	{
		// If we havent set up the Purchasing System ...
		if (!IsInitialized())
		{
			// ... we cant do anything
			return;
		}
		// Apple and Mac support restore transactions.. its a store requirement
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			// fetch the Apple store specific subsystem
			var apple = extensionProvider.GetExtension<IAppleExtensions>();
			
			// Begin the request to the underlying Apple platform,
			// the result shall return onTransactionsRestored which 
			// may call us back
			apple.RestoreTransactions(
				delegate(bool result)
				{
				// Result will be true if the currency added to the 
				// account and will be false if the user has 
				// already received the currency
			}
			);
		}
		else
		{
		}
	}

    public void							OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        storeController                  		= sc;
        extensionProvider                 	= ep;
    }

    public void							OnInitializeFailed(InitializationFailureReason reason)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
    }
    

	//callback
    public PurchaseProcessingResult		ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        switch (args.purchasedProduct.definition.id)
		{
        // This is the inverse of BuyGem: cash01 maps to 0 and cash07 maps to 6.
        case IapManager.ProductCash01:
			purchasedIndex = 0;
			break;
        case IapManager.ProductCash02:
			purchasedIndex = 1;
			break;
        case IapManager.ProductCash03:
			purchasedIndex = 2;
			break;
        case IapManager.ProductCash04:
			purchasedIndex = 3;
			break;
        case IapManager.ProductCash05:
			purchasedIndex = 4;
			break;
        case IapManager.ProductCash06:
			purchasedIndex = 5;
			break;
        case IapManager.ProductCash07:
			purchasedIndex = 6;
			break;
			
		}



		// The lobby is looked up by GameObject name on every purchase. If it is missing, the
		// purchase is still reported complete and the lobby is not told.
		LobbyManager 	lobbyManager = GetLobbyManager();
		if(lobbyManager != null )
		{
			lobbyManager.OnBuyGem(purchasedIndex);
		}
		
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }
	
	
	public void						OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		LobbyManager 	lobbyManager = GetLobbyManager();
		if(lobbyManager != null )
		{
			lobbyManager.OnBuyFailed();
		}
	}


	public void							BuyCash01()
	{
        BuyProduct(ProductCash01);
	}
	
	public void							BuyCash02()
	{
		BuyProduct(ProductCash02);
	}
	
	public void							BuyCash03()
	{
		BuyProduct(ProductCash03);
	}
	
	public void							BuyCash04()
	{
		BuyProduct(ProductCash04);
	}
	
	public void							BuyCash05()
	{
		BuyProduct(ProductCash05);
	}
	
	public void							BuyCash06()
	{
		BuyProduct(ProductCash06);
	}
	
	public void							BuyCash07()
	{
		BuyProduct(ProductCash07);
	}
	
	/// <summary>
	/// Index 0 maps to cash01 and index 6 to cash07. Any other value does nothing.
	/// </summary>
	public void							BuyGem(int			index)
	{
		Debug.Log("OnBuyGem = " + index);
		
		switch(index)
		{
		case 0:
			BuyCash01();
			break;
		case 1:
			BuyCash02();
			break;
		case 2:
			BuyCash03();
			break;
		case 3:
			BuyCash04();
			break;
		case 4:
			BuyCash05();
			break;
		case 5:
			BuyCash06();
			break;
		case 6:
			BuyCash07();
			break;
		}
	}



	LobbyManager GetLobbyManager()
	{
		GameObject lobbyObject		= GameObject.Find("LobbyManager");

		
		if (lobbyObject		!= null)
		{
			LobbyManager lobbyManager = lobbyObject.GetComponent<LobbyManager>();
			return lobbyManager;
		}
	
		return null;
	}
};//class
