/*
 * Node of type Computer; when an Application exists, its icon comes from the ComputerIcon
 * resource, otherwise it is not assigned here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SOLRELIO.Windows
{
    public  class ComputerNode:Node
    {   
        public ComputerNode()
        {
            Type = NodeTypes.Computer;
            if(Application.Current!= null)
            {
                Icon = Application.Current.FindResource("ComputerIcon") as ImageSource;
            }
        }
     }
}
