using System.Collections.Generic;

using LORVAREL.Core.Values;

namespace LORVAREL.Core.Materials.Inventory
{
   public class InventoryItem
    {

        public int ID { get; }
        public int OriginalID { get; }

        public int ModelID { get; }

        public IInventoryModelBase Model { get; private set; }

        public Money PurchasePrice { get; private set; }
        public int AfA_MonthCount { get; private set; }
        public Money CurrentValue { get; private set; }

        public System.DateTime PurchaseDate { get; private set; }

        public int Storage { get; }


        /// <summary>
        /// Quantity and transactions come from the cached list, so the quantity passed to the
        /// constructor is only its starting value.
        /// </summary>
        public decimal Quantity => TransactionsCacheDebugAccess.Quantity;

        public List<InventoryItemTransaction> Transactions => TransactionsCacheDebugAccess.Transactions;

        /*
            * null - belegt in vollem Ausmaß und seit Anbeginn. Kein Locker
            * Aktives Objekt (OriginalID != -1) -> Zeigt darauf, woher dieser InventoryItem herkommt (eg. Quantity -= 1 für Locker)
            * Inaktives Objekt (OriginalID == -1) -> Zeigt darauf, wie dieser InventoryItem herkommt
            */
        public int? CreationRef { get; private set; }

        internal CachedTransactionList<InventoryItemTransaction> TransactionsCacheDebugAccess { get; }

        public void AddTransaction(InventoryItemTransaction transaction) => TransactionsCacheDebugAccess.AddTransaction(transaction);
        /// <summary>
        /// Expects the transactions already sorted by InventoryItemTransaction.Comparer.
        /// </summary>
        public void AddTransactions_Sorted(IList<InventoryItemTransaction> transactions) => TransactionsCacheDebugAccess.AddTransactions_Sorted(transactions);

        /// <summary>
        /// Gives the stock as of the given time, based on the transactions recorded up to that
        /// point.
        /// </summary>
        public decimal QuantityUntil(System.DateTimeOffset time) => TransactionsCacheDebugAccess.QuantityUntil(time);

        /// <summary>
        /// Vollständige Erstellungsmethode. Wird verwendet, wenn die InventoryModels bereits geladen sind.
        /// </summary>
        /// <param name="id">Die InventoryItem-ID</param>
        /// <param name="model">Das InventoryModel</param>
        /// <param name="purchasePrice">Der Kaufpreis</param>
        /// <param name="quantity">Die Menge bzw. der Bestand</param>
        /// <param name="storage">Der Standortsort, wird von <see cref="Transactions"/> mit dem Wert -1 (dsfo. Storage) überschrieben.</param>
        /// <param name="originalID">Die InventoryItem-ID des Ursprungs</param>
        /// <param name="purchaseDate">Das Anschaffungsdatum</param>
        /// <param name="afA_MonthCount">Die Dauer der AfA in Monaten</param>
        /// <param name="currentValue">Der derzeitige Wert</param>
        /// <param name="creationInfo">Wenn der InventoryItem erstellt wurde, dann hier hinterlegen. Damit können Ketten verfolgt werden, siehe <see cref="InventoryItem_CreationInfo"/></param>
        public InventoryItem(int id, IInventoryModelBase model, Money purchasePrice, decimal quantity, int storage, int originalID, System.DateTime purchaseDate, int afA_MonthCount, Money currentValue, int? creationInfo)
        {
            ID = id;
            OriginalID = originalID;
            Model = model;
            ModelID = Model.ID;
            PurchasePrice = purchasePrice;
            AfA_MonthCount = afA_MonthCount;
            CurrentValue = currentValue;
            PurchaseDate = purchaseDate;
            Storage = storage;
            CreationRef = creationInfo;
            TransactionsCacheDebugAccess = new CachedTransactionList<InventoryItemTransaction>(quantity, InventoryItemTransaction.Comparer);
        }
        /// <summary>
        /// Vollständige Erstellungsmethode. Wird verwendet, wenn die InventoryModels noch nicht geladen sind. Das InventoryModel muss über Bedarf mit <see cref="AssignModel(IInventoryModelBase)"/> zugewiesen werden.
        /// </summary>
        /// <param name="id">Die InventoryItem-ID</param>
        /// <param name="modelID">Die ID des InventoryModels</param>
        /// <param name="purchasePrice">Der Kaufpreis</param>
        /// <param name="quantity">Die Menge bzw. der Bestand</param>
        /// <param name="storage">Der Standortsort, wird von <see cref="Transactions"/> mit dem Wert -1 (dsfo. Storage) überschrieben.</param>
        /// <param name="originalID">Die InventoryItem-ID des Ursprungs</param>
        /// <param name="purchaseDate">Das Anschaffungsdatum</param>
        /// <param name="afA_MonthCount">Die Dauer der AfA in Monaten</param>
        /// <param name="currentValue">Der derzeitige Wert</param>
        /// <param name="creationInfo">Wenn der InventoryItem erstellt wurde, dann hier hinterlegen. Damit können Ketten verfolgt werden, siehe <see cref="InventoryItem_CreationInfo"/></param>
        public InventoryItem(int id, int modelID, Money purchasePrice, decimal quantity, int storage, int originalID, System.DateTime purchaseDate, int afA_MonthCount, Money currentValue, int? creationInfo)
        {
            ID = id;
            OriginalID = originalID;
            ModelID = modelID;
            PurchasePrice = purchasePrice;
            AfA_MonthCount = afA_MonthCount;
            CurrentValue = currentValue;
            PurchaseDate = purchaseDate;
            Storage = storage;
            CreationRef = creationInfo;
            TransactionsCacheDebugAccess = new CachedTransactionList<InventoryItemTransaction>(quantity, InventoryItemTransaction.Comparer);
        }

        /// <summary>
        /// The model can be assigned only once, must not be null, and must have the ID given at
        /// construction.
        /// </summary>
        public void AssignModel(IInventoryModelBase model)
        {
            if (Model != null)
            {
                throw new System.InvalidOperationException();
            }
            if (model == null)
            {
                throw new System.ArgumentNullException();
            }
            if (model.ID != ModelID)
            {
                throw new System.ArgumentException();
            }
            Model = model;
        }
    }

    /// <summary>
    /// Erstellt man ein neues InventoryItem, dann wird es in der Datenbank abgelegt. Da das Feld <see cref="InventoryItem.CreationRef"/> aber entweder <see langword="null"/> ist oder auf ein aktives InventoryItem zeigt, wird diese Kachelung auf der Datenbank aufgelöst, indem ein eigener Container erstellt wird.
    /// </summary>
    public class InventoryItem_CreationInfo
    {
        public int ID { get; }

        public int Model { get; }

        public Money PurchasePrice { get; }
        public int AfA_MonthCount { get; }
        public Money CurrentValue { get; }
        public System.DateTime PurchaseDate { get; }
        public int Transaction { get; }
        public InventoryItem_CreationInfo(int id, int modelID, int transaction, Money purchasePrice, int afA_MonthCount, Money currentValue, System.DateTime purchaseDate)
        {
            Model = modelID;
            ID = id;
            PurchasePrice = purchasePrice;
            AfA_MonthCount = afA_MonthCount;
            CurrentValue = currentValue;
            PurchaseDate = purchaseDate;
            Transaction = transaction;
        }
    }
}
