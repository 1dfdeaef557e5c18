-- Sample database for the SMO stand-in, in PostgreSQL (which stands in for SQL Server here):
-- a foreign key chain with a cascade, an index, a computed column, a check constraint, a
-- trigger, a view, a procedure, a scalar and a table function. Comments stand in for
-- extended properties. The street column's name is not ASCII.
CREATE SCHEMA sales;

CREATE TABLE sales.customer (
    customer_id integer PRIMARY KEY,
    name varchar(100) NOT NULL,
    email varchar(200),
    straße varchar(200)
);
COMMENT ON TABLE sales.customer IS 'People and companies that place orders.';
COMMENT ON COLUMN sales.customer.name IS 'Full name of the customer.';

CREATE TABLE sales.orders (
    order_id integer PRIMARY KEY,
    customer_id integer NOT NULL REFERENCES sales.customer (customer_id),
    ordered_on date NOT NULL DEFAULT current_date,
    updated_at timestamp
);
CREATE INDEX ix_orders_customer ON sales.orders (customer_id, ordered_on);

CREATE TABLE sales.order_line (
    order_id integer NOT NULL,
    line_no integer NOT NULL,
    quantity integer NOT NULL CONSTRAINT ck_order_line_quantity CHECK (quantity > 0),
    unit_price numeric(10,2) NOT NULL,
    line_total numeric(12,2) GENERATED ALWAYS AS (quantity * unit_price) STORED,
    PRIMARY KEY (order_id, line_no),
    CONSTRAINT fk_order_line_orders FOREIGN KEY (order_id) REFERENCES sales.orders (order_id) ON DELETE CASCADE
);

CREATE FUNCTION sales.touch_order() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    NEW.updated_at := now();
    RETURN NEW;
END $$;
CREATE TRIGGER tr_orders_touch BEFORE INSERT OR UPDATE ON sales.orders
    FOR EACH ROW EXECUTE FUNCTION sales.touch_order();

CREATE VIEW sales.order_totals AS
    SELECT o.order_id, o.customer_id, sum(l.line_total) AS total
    FROM sales.orders o JOIN sales.order_line l ON l.order_id = o.order_id
    GROUP BY o.order_id, o.customer_id;

CREATE PROCEDURE sales.add_customer(p_id integer, p_name varchar) LANGUAGE sql AS $$
    INSERT INTO sales.customer (customer_id, name) VALUES (p_id, p_name);
$$;

CREATE FUNCTION sales.order_count(p_customer integer) RETURNS integer LANGUAGE sql AS $$
    SELECT count(*)::integer FROM sales.orders WHERE customer_id = p_customer;
$$;
COMMENT ON FUNCTION sales.order_count(integer) IS 'Number of orders of a customer.';

CREATE FUNCTION sales.customer_orders(p_customer integer)
    RETURNS TABLE (order_id integer, ordered_on date) LANGUAGE sql AS $$
    SELECT order_id, ordered_on FROM sales.orders WHERE customer_id = p_customer;
$$;
