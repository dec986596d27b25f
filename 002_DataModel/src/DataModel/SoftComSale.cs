/*
 * Plain data holders for a sale: a header with a transponder reference, description, total and
 * line items, plus an answer returning a document id and number.
 */
using System.Collections.Generic;

namespace TelraLia;

public class SoftComSale
{
    public string transponder_uuid { get; set; }
    public string description { get; set; }
    public decimal total_amount { get; set; }
    /// <summary>
    /// Has no initializer, so it stays null until a list is assigned.
    /// </summary>
    public List<SoftComSaleItem> sale_items { get; set; }
}

public class SoftComSaleItem
{
    public string external_id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string vat_rate { get; set; }
    public string unit { get; set; }
    public decimal price { get; set; }
    public decimal quantity { get; set; }
    public decimal total { get; set; }
}

public class SoftComSaleAnswer
{
    public long document_id = 0;
    public string document_number = string.Empty;
}
