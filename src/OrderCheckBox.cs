/*
 * An order confirmation window: a two-column grid of labelled values above OK and Cancel buttons.
 * Callers fill the public TextBlocks' Text before showing it, then read the user's choice from
 * DialogResult, which each button's click sets.
 */
using System.Windows;
using System.Windows.Controls;

namespace TCoreAPI
{
    /**
     * 下單確認視窗
     * 顯示券商, 帳號, 商品, 買賣, 價格, 觸發價, 委託類型; 以 btn_ok, btn_no 回覆 DialogResult
     */
    public class OrderCheckBox : Window
    {
        public TextBlock txtBrokerName = new TextBlock();
        public TextBlock txtAccountName = new TextBlock();
        public TextBlock txtSymbol = new TextBlock();
        public TextBlock txtSide = new TextBlock();
        public TextBlock txtPrice = new TextBlock();
        public TextBlock txtStopPrice = new TextBlock();
        public TextBlock txtOrderType = new TextBlock();
        public Button btn_ok = new Button { Content = "OK", Margin = new Thickness(5), MinWidth = 70, IsDefault = true };
        public Button btn_no = new Button { Content = "Cancel", Margin = new Thickness(5), MinWidth = 70, IsCancel = true };

        public OrderCheckBox()
        {
            // The window takes the size of the grid and buttons, so long values widen it.
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            Grid grid = new Grid { Margin = new Thickness(10) };
            // The auto-width first column fits the longest label, and the second column takes the
            // remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // Rows appear in call order, because AddRow places each pair at the next free row
            // index.
            AddRow(grid, "Broker", txtBrokerName);
            AddRow(grid, "Account", txtAccountName);
            AddRow(grid, "Symbol", txtSymbol);
            AddRow(grid, "Side", txtSide);
            AddRow(grid, "Price", txtPrice);
            AddRow(grid, "Stop Price", txtStopPrice);
            AddRow(grid, "Order Type", txtOrderType);
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            buttons.Children.Add(btn_ok);
            buttons.Children.Add(btn_no);
            StackPanel panel = new StackPanel();
            panel.Children.Add(grid);
            panel.Children.Add(buttons);
            Content = panel;
            btn_ok.Click += (sender, e) => DialogResult = true;
            btn_no.Click += (sender, e) => DialogResult = false;
        }

        /**
         * 加入一列 標題: 值
         */
        private static void AddRow(Grid grid, string title, TextBlock value)
        {
            // Reading the count before adding a definition gives the new row's zero-based index;
            // for example, the third call finds two rows and uses row 2.
            int row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition());
            TextBlock label = new TextBlock { Text = title + ":", Margin = new Thickness(0, 2, 10, 2) };
            // This replaces any margin a caller set on the value block earlier.
            value.Margin = new Thickness(0, 2, 0, 2);
            Grid.SetRow(label, row);
            Grid.SetRow(value, row);
            // The label has no column set and so stays in column 0.
            Grid.SetColumn(value, 1);
            grid.Children.Add(label);
            grid.Children.Add(value);
        }
    }
}
